/*
 * Draws a cursor texture so that its hot spot lands on the mouse position, and keeps a static
 * table with one default cursor for each CursorType.
 */
namespace Eldedex.RaldaNia.UI
{
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Cursor
    {
        public Cursor(Texture2D texture, Vector2 hotSpot)
        {
            this.Texture = texture;
            this.HotSpot = hotSpot;
        }

        /// <summary>
        /// Being static, one table serves the whole program. Setting a type again replaces its
        /// cursor, and asking for a type never set throws KeyNotFoundException.
        /// </summary>
        static Dictionary<CursorType, Cursor> defaultCursors = new Dictionary<CursorType, Cursor>();
        public static void SetDefaultCursor(Cursor cursor, CursorType cursorType)
        {
            Cursor.defaultCursors[cursorType] = cursor;
        }
        public static Cursor GetDefaultCursor(CursorType cursorType)
        {
            return Cursor.defaultCursors[cursorType];
        }

        public Texture2D Texture
        {
            get;
            set;
        }

        public Vector2 HotSpot
        {
            get;
            set;
        }

        internal void Draw(Vector2 location, GameTime gameTime,
            SpriteBatch spriteBatch)
        {
            // Subtracting HotSpot moves the texture so that its hot-spot pixel, for example (8,8),
            // sits under location instead of the top-left corner.
            spriteBatch.Draw(this.Texture, location - this.HotSpot, Color.White);
        }
    }
}
