using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Eldedex.RaldaNia.CameraSystem;

namespace Eldedex.RaldaNia {
    /// <summary>
    /// A game object that only draws a model at its position, with no rotation or scaling and no
    /// per-frame update.
    /// </summary>
    public class SimpleGameObject : GameObject {
        #region Members

        private Model model;

        /// <summary>
        /// Gets or sets the model that is to be drawn.
        /// </summary>
        public Model Model {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Update and Draw Methods

        /// <summary>
        /// Updates all of the properties of this Object.  This method is called by the Game every Update cycle.
        /// </summary>
        /// <param name="properties">Provides a snapshot of timing values.</param>
        public override void Update(UpdateProperties properties) {
        }

        /// <summary>
        /// Draws this SimpleGameObject onto the screen.
        /// </summary>
        /// <param name="properties">The properties required to draw this Object.</param>
        public override void Draw(DrawProperties properties) {
            DrawBasicModel(properties.GameTime, properties.Camera, Model);
        }

        public void DrawBasicModel(GameTime gameTime, Camera camera, Model model) {
            // Every mesh effect is cast to BasicEffect, so models using any other effect type
            // throw here.
            foreach (ModelMesh mesh in model.Meshes) {
                foreach (var effect in mesh.Effects) {
                    BasicEffect basicEffect = (BasicEffect)effect;
                    // World only translates by Position, so the model keeps its authored
                    // orientation and size.
                    basicEffect.World = Matrix.CreateTranslation(Position);
                    basicEffect.View = camera.ViewMatrix;
                    basicEffect.Projection = camera.ProjectionMatrix;
                    basicEffect.EnableDefaultLighting();
                }
                mesh.Draw();
            }
        }

        #endregion
    }
}
