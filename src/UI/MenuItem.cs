/*
 * Draws a menu entry's text in white, centred in its bounds, using the control's Font.
 */
namespace Eldedex.RaldaNia.UI
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class MenuItem : Control
    {
        public string Text
        {
            get;
            set;
        }

         public MenuItem(string text)
         {
             Text = text;
         }

         public override void Draw(DrawProperties properties)
         {
             base.Draw(properties);

             Vector2 textSize = Font.MeasureString(Text);
             Vector2 position = Alignment.Align(Bounds, textSize, HorizontalAlignment.Center, VerticalAlignment.Center);

             // Truncating the position to whole pixels keeps the text from being drawn between
             // pixels and blurring.
             position.X = (int) position.X;
             position.Y = (int) position.Y;

             // The item begins and ends its own sprite batch, so it must not be drawn while that
             // batch is already begun.
             properties.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
             properties.SpriteBatch.DrawString(Font, Text, position, Color.White);
             properties.SpriteBatch.End();
         }
    }
}
