using System;
using Microsoft.Xna.Framework;
namespace Eldedex.RaldaNia {
    public static class Vector2ExtensionMethods {
        /// <summary>
        /// Returns the dot product of the two specified vectors.
        /// </summary>
        /// <param name="v1">A vector.</param>
        /// <param name="v2">Another vector.</param>
        /// <returns>The dot product of the specified vectors.</returns>
        public static float Dot(this Vector2 v1, Vector2 v2) {
            return v1.X * v2.X + v1.Y * v2.Y;
        }

        /// <summary>
        /// Finds the angle between the two specified vectors.
        /// </summary>
        /// <param name="v1">The starting vector.</param>
        /// <param name="v2">The ending vector.</param>
        public static float SignedAngleBetween(this Vector2 v1, Vector2 v2) {
            v1.Normalize();
            v2.Normalize();

            double angle = Math.Acos(MathHelper.Clamp(Dot(v1, v2), -1, 1));
            
            // The Z of the 3D cross product carries the turn direction, because acos alone cannot
            // tell the sign.
            if (Vector3.Cross(new Vector3(v1, 0), new Vector3(v2, 0)).Z < 0) {
                angle = -angle;
            }

            return (float)angle;
        }
    }
}
