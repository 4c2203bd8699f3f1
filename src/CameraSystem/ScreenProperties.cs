/*
 * Groups the screen width, height and viewport as settable values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.CameraSystem
{
    public class ScreenProperties
    {
        public float ScreenWidth { get; set; }
        public float ScreenHeight { get; set; }
        public Viewport Viewport { get; set; }
    }
}
