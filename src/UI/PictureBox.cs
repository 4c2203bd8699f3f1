/*
 * Provides a control that draws an optional background and then one image centered in its Bounds
 * at the texture's own size, without scaling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Eldedex.RaldaNia.UI {
    public class PictureBox : Control {
        private Texture2D image;

        public Texture2D Image {
            get { return image; }
            set { image = value; }
        }

        public PictureBox() : base() {
        }

        /// <summary>
        /// Opens and closes its own SpriteBatch pass, so it must not be called while that batch is
        /// already begun. Image must be non-null.
        /// </summary>
        public override void Draw(DrawProperties properties) {
            properties.SpriteBatch.Begin();
            if (Background != null) {
                Background.Draw(Bounds, properties);
            }

            properties.SpriteBatch.Draw(Image, Alignment.Align(Bounds, new Vector2(Image.Width, Image.Height), HorizontalAlignment.Center, VerticalAlignment.Center), Color.White);
            properties.SpriteBatch.End();
        }
    }
}
