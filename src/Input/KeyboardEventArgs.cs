/*
 * Event data for a keyboard event: the key involved, plus the keyboard states before and after it,
 * so handlers can compare them.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace Eldedex.RaldaNia.Input
{
    public class KeyboardEventArgs: EventArgs
    {
        public Keys Key { get; set; }

        public KeyboardState PreviousState { get; set; }

        public KeyboardState CurrentState { get; set; }

        public KeyboardEventArgs ( Keys key, KeyboardState previous, KeyboardState current )
        {
            Key           = key;
            PreviousState = previous;
            CurrentState  = current;
        }
    }
}
