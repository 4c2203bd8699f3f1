/*
 * Draws a cube-textured model centred on the camera's position, so the box moves with the viewer.
 * The constructor stores the model, the cube texture and the effect. On each call, Draw assigns
 * that effect to every mesh part and feeds it the camera matrices and texture.
 */
using Eldedex.RaldaNia.CameraSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.UI
{
    public class Skybox
    {
        private Model skyBox;
        private TextureCube skyBoxTexture;
        private Effect skyBoxEffect;

		/// <summary>
		/// This is the uniform scale applied to the model in the World matrix.
		/// </summary>
		private float size = 2800;

        public Skybox(TextureCube skyboxImage, Model skyboxModel, Effect skyboxShader)
        {
            this.skyBox = skyboxModel;
            this.skyBoxTexture = skyboxImage;
            this.skyBoxEffect = skyboxShader;
        }

        public void Draw(Camera camera)
        {
            foreach (EffectPass pass in skyBoxEffect.CurrentTechnique.Passes)
            {
                foreach (ModelMesh mesh in skyBox.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        part.Effect = skyBoxEffect;
                        // The model is scaled first and then moved to Target + RelativePosition,
                        // the same point passed as CameraPosition below.
                        part.Effect.Parameters["World"].SetValue(Matrix.CreateScale(size) * Matrix.CreateTranslation(camera.Target + camera.RelativePosition));
                        part.Effect.Parameters["View"].SetValue(camera.ViewMatrix);
                        part.Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                        part.Effect.Parameters["SkyBoxTexture"].SetValue(skyBoxTexture);
                        part.Effect.Parameters["CameraPosition"].SetValue(camera.Target + camera.RelativePosition);
                    }
                    // The outer pass loop repeats this whole mesh draw once for each pass in the
                    // current technique.
                    mesh.Draw();
                }
            }
        }
    }
}
