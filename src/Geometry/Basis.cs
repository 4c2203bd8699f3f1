using System;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    /// <summary>
    /// Orthonormal frame given by binormal, normal and tangent; the constructor normalizes each
    /// axis but does not make them orthogonal.
    /// </summary>
    public class Basis
    {
		public static readonly Basis StandardBasis = new Basis(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ);

	    public Vector3 Binormal { get; set; }
        public Vector3 Normal { get; set; }
        public Vector3 Tangent { get; set; }

        public Basis(Vector3 binormal, Vector3 normal, Vector3 tangent)
        {
            Binormal = binormal;
            Normal = normal;
            Tangent = tangent;

			Binormal = Vector3.Normalize(Binormal);
			Normal = Vector3.Normalize(Normal);
			Tangent = Vector3.Normalize(Tangent);
        }

		/// <summary>
		/// Returns a matrix expressing the transformation between the standard basis and this one.
		/// </summary>
		/// <returns></returns>
		public Matrix MatrixToBasis()
		{
			// First rotates +Y onto Normal, then twists about Normal so the rotated +Z lines up
			// with Tangent.
			Matrix M_theta = Matrix.Identity;
			var hTheta = AngleBetween(Vector3.UnitY, this.Normal);
            Vector3 axis;
            // An angle of 0 needs no first rotation, and the cross product there would be zero and
            // could not be normalized.
            if (hTheta != 0)
            {
                // Near pi the cross product degenerates, so a fixed half-turn about Z is returned
                // and the twist step is skipped.
                if (Math.Abs(hTheta - (Math.PI)) > 0.001)
                {
                    axis = Vector3.Cross(Vector3.UnitY, this.Normal);
                    axis.Normalize();
                    M_theta = Matrix.CreateFromAxisAngle(axis, hTheta);
                }
                else
                {
                    M_theta = Matrix.CreateRotationZ((float)Math.PI);
                    return M_theta;
                }
            }

			Vector3 other = Vector3.TransformNormal(Vector3.UnitZ, M_theta);

			if (other != this.Tangent)
			{
                /* movement [-pi, pi].  only time it should have gone beyond pi is when
                 * the transformed tangent and actual tangent are parallel but one or both
                 * are pointed in the opposite direction.
                 */
                double x = Vector3.Cross(other, this.Tangent).Length();
                double y = Vector3.Dot(other, this.Tangent);
                // Atan2 of the cross length and dot gives an unsigned angle in [0, pi]; the sign
                // is taken from the side of Normal the cross product falls on.
                hTheta = (float)Math.Atan2(x, y);

                double cr = Vector3.Dot(Normal, Vector3.Cross(other, this.Tangent));
                if (cr < 0) hTheta = -hTheta;

				M_theta *= Matrix.CreateFromAxisAngle(this.Normal, hTheta);
			}

			return M_theta;
		}

		/// <summary>
		/// Returns a matrix expressing the transformation between this basis and the standard one.
		/// </summary>
		/// <returns></returns>
		public Matrix MatrixFromBasis()
		{
			Matrix M_theta = Matrix.Identity;
			// Inverse of MatrixToBasis: rotates Normal onto +Y, then twists about +Y so Tangent
			// ends up on +Z.
			var hTheta = AngleBetween(this.Normal, Vector3.UnitY);
            Vector3 axis;
            if (hTheta != 0)
            {
                if (Math.Abs(hTheta - (Math.PI)) > 0.001)
                {
                    axis = Vector3.Cross(this.Normal, Vector3.UnitY);
                    axis.Normalize();
                    M_theta = Matrix.CreateFromAxisAngle(axis, hTheta);
                }
                else
                {
                    M_theta = Matrix.CreateRotationZ((float)Math.PI);
                    return M_theta;
                }
            }

            Vector3 other = Vector3.TransformNormal(this.Tangent, M_theta);

			if(other != Vector3.UnitZ)
			{
                /* movement [-pi, pi].  only time it should have gone beyond pi is when
                 * the transformed tangent and actual tangent are parallel but one or both
                 * are pointed in the opposite direction.
                 */
                double x = Vector3.Cross(other, Vector3.UnitZ).Length();
                double y = Vector3.Dot(other, Vector3.UnitZ);
                hTheta = (float)Math.Atan2(x, y);

                double cr = Vector3.Dot(Vector3.UnitY, Vector3.Cross(other, Vector3.UnitZ));
                if (cr < 0) hTheta = -hTheta;

				
				M_theta *= Matrix.CreateFromAxisAngle(Vector3.UnitY, hTheta);
			}

			return M_theta;
		}

		/// <summary>
		/// Both inputs must be unit length; the dot product is clamped to [-1, 1], so rounding
		/// cannot make Acos return NaN.
		/// </summary>
		private float AngleBetween(Vector3 v1, Vector3 v2)
		{
			return (float)Math.Acos(MathHelper.Clamp(Vector3.Dot(v1, v2), -1, 1));
		}
	}
}
