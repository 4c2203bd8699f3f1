/*
 * Pairs the mouse state from before and after a change, so handlers can compare the two, for
 * example to see which buttons went down or how far the cursor moved.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace Eldedex.RaldaNia.Input
{
    public class MouseEventArgs : EventArgs
    {
        private MouseState previousState;
        public MouseState PreviousState
        {
            get { return previousState; }
            set { previousState = value; }
        }

        private MouseState currentState;
        public MouseState CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        public MouseEventArgs(MouseState previous, MouseState current)
        {
            PreviousState = previous;
            CurrentState = current;
        }
    }
}
