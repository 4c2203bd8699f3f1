/*
 * Stacks menu items vertically inside the menu's bounds. Every child goes through AddMenuItem,
 * which gives it its slot, and any other control is rejected.
 */
namespace Eldedex.RaldaNia.UI
{
    using System;

    using Microsoft.Xna.Framework;

    public class Menu : Container
    {
        public int MenuItemHeight
        {
            get;
            set;
        }

        public int MenuItemSpacing
        {
            get;
            set;
        }

        public Menu()
        {
            this.MenuItemHeight = 24;
            this.MenuItemSpacing = 10;
        }

        public void AddMenuItem(MenuItem menuItem)
        {
            int count = this.Children.Count;

            // An item's top is Bounds.Y plus count times (height + spacing). With the defaults 24
            // and 10, the third item (count 2) starts 68 below Bounds.Y. Items take their place
            // from Bounds as it is when they are added.
            menuItem.Bounds = new Rectangle(Bounds.X,
                (MenuItemHeight + MenuItemSpacing) * count + Bounds.Y,
                Bounds.Width, MenuItemHeight);
            // This calls base.AddControl, because this.AddControl would send the item back to
            // AddMenuItem.
            base.AddControl(menuItem);
        }

        public override void AddControl(Control control)
        {
            if (control is MenuItem)
            {
                AddMenuItem((MenuItem)control);
            }
            else
            {
                throw new InvalidOperationException(
                    "All child controls must be menu items. Using AddMenuItem is preferred.");
            }
        }
    }
}
