/*
 * Base class for UI elements. It holds bounds, an optional background, a parent link and a font
 * inherited up that chain, plus mouse and keyboard events raised by whoever calls the On methods.
 * The default Draw paints only the background inside its own SpriteBatch Begin and End pair, and
 * subclasses such as Container extend it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Eldedex.RaldaNia.Input;

namespace Eldedex.RaldaNia.UI
{
    public abstract class Control
    {
        #region Events

        public event EventHandler<Input.MouseEventArgs> MouseMoved;
        /// <summary>
        /// This raiser, OnMouseDragged and OnMouseWheelChanged pass the caller's sender on
        /// unchanged, while OnKeyPressed and OnMouseClick always report this control as the sender.
        /// </summary>
        public void OnMouseMoved(object sender, Input.MouseEventArgs args)
        {
            if (MouseMoved != null)
            {
                MouseMoved(sender, args);
            }
        }

        public event EventHandler<Input.MouseEventArgs> MouseDragged;
        public void OnMouseDragged(object sender, Input.MouseEventArgs args)
        {
            if (MouseDragged != null)
            {
                MouseDragged(sender, args);
            }
        }

        public event EventHandler<MouseWheelEventArgs> MouseWheelChanged;
        public void OnMouseWheelChanged(object sender, MouseWheelEventArgs args)
        {
            if (MouseWheelChanged != null) 
            {
                MouseWheelChanged(sender, args);
            }
        }

        
        public event EventHandler<Input.KeyboardEventArgs> KeyPressed;
        public void OnKeyPressed(Input.KeyboardEventArgs args)
        {
            if (KeyPressed != null) 
            {
                KeyPressed(this, args);
            }
        }
        
        public event EventHandler<Input.MouseEventArgs> MouseClick;
        public void OnMouseClick(object sender, Input.MouseEventArgs args)
        {
            if (MouseClick != null)
            {
                MouseClick(this, args);
            }
        }
        #endregion

        private SpriteFont font;
        /// <summary>
        /// Walks up the Parent links until some control has a font set. If the root has none
        /// either, this throws, so at least the root should be given a Font.
        /// </summary>
        public virtual SpriteFont Font
        {
            get
            {
                if (font != null)
                {
                    return font;
                }

                if (Parent != null)
                {
                    return Parent.Font;
                }

                throw new NullReferenceException("Font was null, and no parent exists to defer to.");
            }
            set { font = value; }
        }

        private MarginImage background;
        public MarginImage Background
        {
            get { return background; }
            set { background = value; }
        }

        private Control parent;

        /// <summary>
        /// Control's parent, null if root.
        /// </summary>
        public Control Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private Rectangle bounds;
        public virtual Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public virtual void Update(UpdateProperties properties)
        {
        }

        public virtual void Draw(DrawProperties properties)
        {
            // Because Draw calls Begin itself, it must not be called while the same SpriteBatch is
            // already between Begin and End, or SpriteBatch throws.
            properties.SpriteBatch.Begin();
            if (Background != null)
            {
                Background.Draw(Bounds, properties);
            }
            properties.SpriteBatch.End();
        }

        /// <summary>
        /// One static slot shared by every control; each DoDragDrop call replaces whatever the
        /// previous call stored.
        /// </summary>
        static object dragDropObject;

        public void DoDragDrop(object data)
        {
            dragDropObject = data;
        }
    }
}
