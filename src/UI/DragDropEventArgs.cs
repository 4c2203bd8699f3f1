/*
 * EventArgs subclass carrying one untyped Data object, settable after construction and null until
 * set.
 */
using System;

namespace Eldedex.RaldaNia.UI
{
    public class DragDropEventArgs : EventArgs
    {
        private object data;

        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        public DragDropEventArgs()
        {
        }
    }
}
