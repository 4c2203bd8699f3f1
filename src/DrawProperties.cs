using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Eldedex.RaldaNia
{
    /// <summary>
    /// Wrapper for the standard XNA Draw() function that passes through relevant variables set in RaldaNiaGame.cs
    /// </summary>
    public class DrawProperties
    {
		/// <summary>
		/// One shared instance is filled once in LoadContent, and its GameTime is set on every
		/// Draw.
		/// </summary>
		public GraphicsDevice GraphicsDevice { get; set; }
        public SpriteBatch SpriteBatch { get; set; }
        public GameTime GameTime { get; set; }
		/// <summary>
		/// This is the battle screen's camera, whichever screen is drawing.
		/// </summary>
		public Camera Camera { get; set; }
		public MouseInputManager MouseInputManager { get; set; }
        public KeyboardInputManager KeyboardInputManager { get; set; }
    }
}
