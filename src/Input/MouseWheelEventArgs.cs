/*
 * Carries the mouse states before and after a scroll and the wheel change between them; Delta is
 * computed once in the constructor and is not updated if either state is later replaced.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace Eldedex.RaldaNia.Input
{
    public class MouseWheelEventArgs: EventArgs
    {
        public MouseState PreviousState { get; set; }

        public MouseState CurrentState { get; set; }

        public int Delta { get; set; }

        public MouseWheelEventArgs ( MouseState previous, MouseState current )
        {
            Delta         = current.ScrollWheelValue - previous.ScrollWheelValue;
            PreviousState = previous;
            CurrentState  = current;
        }
    }
}
