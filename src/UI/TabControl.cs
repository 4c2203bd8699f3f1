/*
 * Provides a tab container whose children must be TabPanels, each carrying a Text caption.
 * AddControl throws InvalidOperationException for any other child, and Draw defers to Container.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.UI
{
    public class TabPanel : Container
    {
        public string Text { get; set; }
    }

    public class TabControl : Container
    {
        public override void AddControl(Control child)
        {
            // The type check runs before base.AddControl, so a rejected child is never passed to
            // the base container.
            if (!(child is TabPanel))
            {
                throw new InvalidOperationException("TabControl can only contain TabPanels.");
            }

            base.AddControl(child);
        }

        public override void Draw(DrawProperties properties)
        {
            base.Draw(properties);
        }

        public virtual void DrawTabHeader(DrawProperties properties)
        {
            properties.SpriteBatch.Begin();
            

            properties.SpriteBatch.End();
        }
    }
}
