/*
 * A control that holds child controls. It updates and draws itself first, then each child in list
 * order, so later children draw over earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eldedex.RaldaNia.UI
{
    public class Container : Control
    {
        private List<Control> children;
        public List<Control> Children
        {
            get { return children; }
            set { children = value; }
        }

        public Container()
        {
            Children = new List<Control>();
        }

        public virtual void AddControl(Control child)
        {
            // Duplicates are ignored, and the child's Parent is set so its Font lookup can fall
            // back to this container.
            if (!Children.Contains(child))
            {
                child.Parent = this;
                Children.Add(child);
            }
        }

        public virtual void RemoveControl(Control child)
        {
            // The removed child's Parent is left as it was.
            Children.Remove(child);
        }

        public override void Update(UpdateProperties properties)
        {
            base.Update(properties);
            // Children must not be added or removed from inside a child's Update, because changing
            // a list during foreach throws.
            foreach (var child in Children)
            {
                child.Update(properties);
            }
        }

        public override void Draw(DrawProperties properties)
        {
            base.Draw(properties);
            foreach (var child in Children)
            {
                child.Draw(properties);
            }
        }
    }
}
