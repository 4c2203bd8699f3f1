using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.UI
{
    /// <summary>
    /// A 2D image that will not be distorted when stretched.  Useful for GUI buttons, textboxes, and so on.
    /// </summary>
    public class MarginImage
    {
        /// <summary>
        /// A nine-slice image: corners keep their size, edges stretch along one axis, and the
        /// center stretches both ways.
        /// </summary>
        private Texture2D image;
        private int left;
        private int right;
        private int top;
        private int bottom;
        /// <summary>
        /// Indexed [row, column]. Row 0 is the top strip and column 0 is the left strip.
        /// </summary>
        private Rectangle[,] sourceBounds;

        /// <summary>
        /// The image (texture) used in this image.
        /// </summary>
        public Texture2D Image
        {
            get { return image; }
            set
            {
                image = value;
                // Every setter rebuilds the slices, so the image must be set before any margin.
                // The constructors do this first.
                GenerateSourceBounds();
            }
        }

        /// <summary>
        /// The width of the left border.
        /// </summary>
        public int Left
        {
            get { return left; }
            set
            {
                left = value;
                GenerateSourceBounds();
            }
        }

        /// <summary>
        /// The width of the right border.
        /// </summary>
        public int Right
        {
            get { return right; }
            set
            {
                right = value;
                GenerateSourceBounds();
            }
        }

        /// <summary>
        /// The width of the top border.
        /// </summary>
        public int Top
        {
            get { return top; }
            set
            {
                top = value;
                GenerateSourceBounds();
            }
        }

        /// <summary>
        /// The width of the bottom border.
        /// </summary>
        public int Bottom
        {
            get { return bottom; }
            set
            {
                bottom = value;
                GenerateSourceBounds();
            }
        }

        /// <summary>
        /// The tint for this image.
        /// </summary>
        public Color Tint { get;  set; }

        /// <summary>
        /// Generates the rectangles used to draw the MarginImage.
        /// </summary>
        private void GenerateSourceBounds()
        {
            // With a 32 px wide texture and Left = Right = 8, the middle slice is 16 px wide. If
            // the margins add up to more than the texture size, this goes negative.
            int middleWidth = Image.Width - Left - Right;
            int middleHeight = Image.Height - Top - Bottom;

            sourceBounds = new Rectangle[3, 3];

            sourceBounds[0, 0] = new Rectangle(0, 0, Left, Top);
            sourceBounds[0, 1] = new Rectangle(Left, 0, middleWidth, Top);
            sourceBounds[0, 2] = new Rectangle(Left + middleWidth, 0, Right, Top);

            sourceBounds[1, 0] = new Rectangle(0, Top, Left, middleHeight);
            sourceBounds[1, 1] = new Rectangle(Left, Top, middleWidth, middleHeight);
            sourceBounds[1, 2] = new Rectangle(Left + middleWidth, Top, Right, middleHeight);

            sourceBounds[2, 0] = new Rectangle(0, Top + middleHeight, Left, Bottom);
            sourceBounds[2, 1] = new Rectangle(Left, Top + middleHeight, middleWidth, Bottom);
            sourceBounds[2, 2] = new Rectangle(Left + middleWidth, Top + middleHeight, Right, Bottom);
        }


        /// <summary>
        /// Default constructor for MarginImage.
        /// </summary>
        /// <param name="image">The image (Texture2D) used in this image.</param>
        /// <param name="margin">The border around this image in pixels.</param>
        public MarginImage(Texture2D image, int margin)
        {
            Image = image;
            // Each setter rebuilds all nine rectangles, so building one image does the work five
            // times.
            Left = margin;
            Right = margin;
            Top = margin;
            Bottom = margin;
            Tint = Color.White;
        }
        
        /// <summary>
        /// Constructor for MarginImage that allows the user to specify the width of the borders.
        /// </summary>
        /// <param name="image">The image (Texture2D) used in this image.</param>
        /// <param name="top">The width of the top border.</param>
        /// <param name="right">The width of the right border.</param>
        /// <param name="bottom">The width of the bottom border.</param>
        /// <param name="left">The width of the left border.</param>
        public MarginImage(Texture2D image, int top, int left, int bottom, int right)
        {
            Image = image;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
            Tint = Color.White;
        }
        
        /// <summary>
        /// Draws this image to the specified destination.
        /// </summary>
        /// <param name="destination">The destination outline of this image.</param>
        /// <param name="properties">Standard DrawProperties.</param>
        public void Draw(Rectangle destination, DrawProperties properties)
        {
            // Only the middle stretches. A 100 px wide destination with 8 px margins gives an 84
            // px middle. A destination narrower than Left + Right gives a negative width.
            int middleWidth = destination.Width - Left - Right;
            int middleHeight = destination.Height - Top - Bottom;
            // All nine draws go into the caller's SpriteBatch, which must already be between Begin
            // and End.
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left, destination.Top, Left, Top), sourceBounds[0, 0], Tint);
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left + Left, destination.Top, middleWidth, Top), sourceBounds[0, 1], Tint);
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left + Left + middleWidth, destination.Top, Right, Top), sourceBounds[0, 2], Tint);

            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left, destination.Top + Top, Left, middleHeight), sourceBounds[1, 0], Tint);
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left + Left, destination.Top + Top, middleWidth, middleHeight), sourceBounds[1, 1], Tint);
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left + Left + middleWidth, destination.Top + Top, Right, middleHeight), sourceBounds[1, 2], Tint);

            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left, destination.Top + Top + middleHeight, Left, Bottom), sourceBounds[2, 0], Tint);
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left + Left, destination.Top + Top + middleHeight, middleWidth, Bottom), sourceBounds[2, 1], Tint);
            properties.SpriteBatch.Draw(Image, new Rectangle(destination.Left + Left + middleWidth, destination.Top + Top + middleHeight, Right, Bottom), sourceBounds[2, 2], Tint);
        }

        /// <summary>
        /// Draws this image at the specified position.
        /// </summary>
        /// <param name="position">The position this image is being drawn at.</param>
        /// <param name="properties">Standard DrawProperties.</param>
        public void Draw(Vector2 position, DrawProperties properties)
        {
            // Draws at the texture's own size, so the middle slices are not stretched.
            Draw(new Rectangle((int)position.X, (int)position.Y, Image.Width, Image.Height), properties);
        }
    }
}
