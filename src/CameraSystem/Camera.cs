/*
 * Provides an orbit camera that circles a target point, placed by two angles and a distance.
 * Setting Theta, Phi, Distance or Target rebuilds the view matrix at once. The projection matrix
 * is built in the constructor and again only when UpdateProjectionMatrix is called, for example
 * after ScreenProperties changes. Update, called each frame, copies a followed object's position
 * into Target so the view tracks it. Project and Unproject convert between world points and pixels
 * through the viewport using both matrices.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Eldedex.RaldaNia.Geometry;
using Ray = Eldedex.RaldaNia.Geometry.Ray;

namespace Eldedex.RaldaNia.CameraSystem
{
    public class Camera
    {
        private float theta;
        private float phi;
        private float distance;
        private Vector3 target;

        public ScreenProperties ScreenProperties { get; set; }

        public GameObject TargetObject { get; set; }

        public CameraTargetType TargetType { get; set; }

        /// <summary>
        /// When following an object, the getter returns the object's live position, but the view
        /// matrix only catches up when the setter runs, as it does from Update.
        /// </summary>
        public Vector3 Target
        {
            get
            {
                if (TargetType == CameraTargetType.Object && TargetObject != null)
                {
                    return TargetObject.Position;
                }

                return target;
            }
            set
            {
                target = value;
                UpdateViewMatrix();
            }
        }

        /// <summary>
        /// Sets the angle about the Y-axis, in radians
        /// </summary>
        public float Theta
        {
            get { return theta; }
            set { theta = value; UpdateViewMatrix(); }
        }

        /// <summary>
        /// Sets the angle about the X-axis, in radians
        /// </summary>
        public float Phi
        {
            get { return phi; }
            set { phi = value; UpdateViewMatrix(); }
        }

        public float Distance
        {
            get { return distance; }
            set { distance = value; UpdateViewMatrix(); }
        }

        public Vector3 RelativePosition
        {
            get
            {
                // Converts the angles to an offset from the target: Phi lifts the camera above the
                // XZ plane and Theta turns it about Y. Example: distance 10, theta 45° and phi 60°
                // give about (3.54, 8.66, 3.54).
                float xTemp = (float)(distance * Math.Cos(phi) * Math.Sin(theta));
                float yTemp = (float)(distance * Math.Sin(phi));
                float zTemp = (float)(distance * Math.Cos(phi) * Math.Cos(theta));

                return new Vector3(xTemp, yTemp, zTemp);
            }
        }

        private void UpdateViewMatrix()
        {
            Vector3 cameraPosition = Target + RelativePosition;

            // World Y is the up vector. At Phi of ±90° the look direction is parallel to it and
            // the resulting matrix is degenerate.
            ViewMatrix = Matrix.CreateLookAt(cameraPosition, Target, Vector3.UnitY);
        }

        public Matrix ViewMatrix { get; private set; }
        public Matrix ProjectionMatrix { get; private set; }

        public Camera()
        {
            distance = 10f;
            theta = MathHelper.ToRadians(45f);
            phi = MathHelper.ToRadians(60f);

            // Target is assigned through the property after the angles and distance are set, so
            // the first view matrix is built from the default orbit.
            this.Target = new Vector3(0, 0, 0);
            this.ScreenProperties = new ScreenProperties();
            this.ScreenProperties.ScreenWidth = GlobalSettings.WindowWidth;
            this.ScreenProperties.ScreenHeight = GlobalSettings.WindowHeight;
            this.ScreenProperties.Viewport = new Viewport(0, 0, (int)this.ScreenProperties.ScreenWidth, (int)this.ScreenProperties.ScreenHeight);

            // Uses a 60° vertical field of view with width over height as the aspect ratio;
            // anything nearer than 0.1 or farther than 5000 is clipped.
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60f), this.ScreenProperties.ScreenWidth / this.ScreenProperties.ScreenHeight, 0.1f, 5000f);
        }

        public void UpdateProjectionMatrix()
        {
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60f), this.ScreenProperties.ScreenWidth / this.ScreenProperties.ScreenHeight, 0.1f, 5000f);
        }

        public Ray Unproject(Vector2 pixelLocation)
        {
            // Depths 0 and 1 map to the near and far clip planes. The ray therefore starts on the
            // near plane, and its direction spans the whole visible depth rather than having unit
            // length.
            Vector3 nearSource = new Vector3(pixelLocation.X, pixelLocation.Y, 0.0f);
            Vector3 farSource = new Vector3(pixelLocation.X, pixelLocation.Y, 1.0f);

            Vector3 nearPoint = ScreenProperties.Viewport.Unproject(nearSource, ProjectionMatrix, ViewMatrix, Matrix.Identity);
            Vector3 farPoint = ScreenProperties.Viewport.Unproject(farSource, ProjectionMatrix, ViewMatrix, Matrix.Identity);

            Vector3 direction = farPoint - nearPoint;

            return new Ray(nearPoint, direction);
        }

        public Vector2 Project(Vector3 positionInSpace)
        {
            Vector3 result = ScreenProperties.Viewport.Project(positionInSpace, ProjectionMatrix, ViewMatrix, Matrix.Identity);
            return new Vector2(result.X, result.Y);
        }

        /// <summary>
        /// Reassigning Target here is what rebuilds the view matrix for a moving followed object.
        /// </summary>
        public void Update(UpdateProperties properties)
        {
            if (TargetType == CameraTargetType.Object && TargetObject != null)
            {
                Target = TargetObject.Position;
            }
        }
    }
}
