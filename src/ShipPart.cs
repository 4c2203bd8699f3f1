/*
 * Represents a placeable ship component whose model is drawn with the world matrix of its
 * BoneTransformation. That transformation's parent link follows the part's Parent, so
 * BoneTransformation has to be assigned before Parent: the Parent setter wires whichever
 * transformation is present at that moment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Eldedex.RaldaNia.Geometry;

namespace Eldedex.RaldaNia {
    public class ShipPart {
        #region Initializer Methods

        public ShipPart() {
            // Created first because the Parent setter below dereferences BoneTransformation, and
            // setting Parent with no transformation would throw.
            BoneTransformation = BoneTransformation.FromNormal(Vector3.UnitY);
            Parent = null;
            Model = null;
            MirrorAxis = MirrorAxis.X;
            Transparency = 1;
        }

        #endregion

        #region Private Members

        private ShipPart parent;

        #endregion

        #region Public Properties

        public string Name { get; set; }
        public BoneTransformation BoneTransformation { get; set; }
        public MirrorAxis MirrorAxis { get; set; }
        public ShipPart Parent {
            get {
                return parent;
            }
            // Null detaches this part's bone from any parent; otherwise the bone is chained to the
            // parent part's bone.
            set {
                parent = value;
                if (parent == null) {
                    BoneTransformation.Parent = null;
                }
                else {
                    BoneTransformation.Parent = parent.BoneTransformation;
                }
            }
        }

        public Model Model { get; set; }
        public AttachmentSurfaces AttachmentSurfaces { get; set; }
        public float Transparency { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Model must be set, and every mesh effect must be a BasicEffect or the cast throws.
        /// Transparency feeds Alpha, so 1 draws the part opaque and 0.5 gives the shipyard's hover
        /// preview. The black specular color turns off highlights from the default lighting.
        /// </summary>
        public void Draw(DrawProperties properties) {
            foreach (ModelMesh mesh in Model.Meshes) {
                foreach (var effect in mesh.Effects) {
                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.World = BoneTransformation.Matrix;
                    basicEffect.View = properties.Camera.ViewMatrix;
                    basicEffect.Projection = properties.Camera.ProjectionMatrix;
                    basicEffect.Alpha = Transparency;
                    basicEffect.EnableDefaultLighting();
                    basicEffect.SpecularColor = Color.Black.ToVector3();
                }
                mesh.Draw();
            }
        }

        #endregion
    }
}
