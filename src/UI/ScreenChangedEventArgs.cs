/*
 * Describes a screen switch; Previous is null on the first transition, when no screen was active
 * yet.
 */
using System;

namespace Eldedex.RaldaNia.UI
{
    public class ScreenChangedEventArgs : EventArgs
    {
        private Screen previous;
        public Screen Previous
        {
            get { return previous; }
            set { previous = value; }
        }

        private Screen current;
        public Screen Current
        {
            get { return current; }
            set { current = value; }
        }
    }
}
