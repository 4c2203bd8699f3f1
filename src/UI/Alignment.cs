using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.UI
{
    public static class Alignment
    {
        /// <summary>
        /// Aligns the specified object to the given bounds.
        /// 
        /// If the object is bigger than the bounds, then we go "out of" the bounds
        /// in the direction of the alignment.
        /// </summary>
        public static Vector2 Align(Rectangle bounds, Vector2 size, HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            float x = 0;
            float y = 0;

            // Horizontal first
            if (horizontal == HorizontalAlignment.Left)
            {
                x = bounds.Left;
            }
            else if (horizontal == HorizontalAlignment.Right)
            {
                // A size wider than the bounds gives x less than Left, so the object spills out
                // leftward.
                x = (bounds.Right - size.X);
            }
            else if (horizontal == HorizontalAlignment.Center)
            {
                // For example, width 100 with size 30 gives Left + 35.
                x = bounds.Left + ((bounds.Width - size.X) / 2);
            }

            if (vertical == VerticalAlignment.Top)
            {
                y = bounds.Top;
            }
            else if (vertical == VerticalAlignment.Bottom)
            {
                y = bounds.Bottom - size.Y;
            }
            else if (vertical == VerticalAlignment.Center)
            {
                y = bounds.Top + ((bounds.Height - size.Y) / 2);
            }

            // Snap to pixel, lest everything get fuzzy
            x = (int)x;
            // The cast truncates toward zero, so negative coordinates round up. For example, -2.7
            // becomes -2.
            y = (int)y;

            return new Vector2(x, y);
        }
    }
}
