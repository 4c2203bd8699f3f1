#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Eldedex.RaldaNia.Input;
using Eldedex.RaldaNia.UI;
using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia;

#endregion

namespace Eldedex.RaldaNia.UI {
    /// <summary>
    /// Base class for all full-screen screens in to game
    /// </summary>
    public abstract class Screen : Container {

        // The Camera for all of the 3D objects rendered in this Screen.
        private Camera camera;

        public Camera Camera {
            get { return camera; }
            protected set { camera = value; }
        }

        // The Mouse Cursor to be displayed in this Screen.
        private Cursor cursor;

        public Cursor Cursor {
            get { return cursor; }
            set { cursor = value; }
        }

        // Events related to the activation and deactivation of this Screen.
        public event EventHandler<EventArgs> Activating;
        public event EventHandler<EventArgs> Deactivating;

        /// <summary>
        /// Raises Activating with no arguments; does nothing when no handler is attached.
        /// </summary>
        public void OnActivating() {
            if (Activating != null) {
                Activating(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises Deactivating with no arguments; does nothing when no handler is attached.
        /// </summary>
        public void OnDeactivating() {
            if (Deactivating != null) {
                Deactivating(this, EventArgs.Empty);
            }
        }

        // Whether or not this Screen is currently active.
        private bool isActive = false;

        public bool Active {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Every screen starts with the select cursor and a camera orbiting the origin at distance
        /// 100, tilted 45 degrees; subclasses may replace either.
        /// </summary>
        public Screen() {
            this.Cursor = Cursor.GetDefaultCursor(CursorType.Select);
            Camera = new Camera {
                Target = new Vector3(0, 0, 0),
                Distance = 100,
                Phi = MathHelper.ToRadians(45),
                Theta = 0
            };
        }

        /// <summary>
        /// Used to draw content for this screen.
        /// </summary>
        /// <param name="properties">Properties relevant to the drawing process.</param>
        public override void Draw(DrawProperties properties) {
            // Draw all child controls which have been added to this Screen.
            base.Draw(properties);

            // Draw this Screen's cursor.
            properties.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // The cursor is drawn in its own batch after the child controls so it always appears
            // on top of them.
            this.Cursor.Draw(properties.MouseInputManager.Position, properties.GameTime, properties.SpriteBatch);
            properties.SpriteBatch.End();
        }
    }
}
