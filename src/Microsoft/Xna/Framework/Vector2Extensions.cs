/*
 * Adds SignedAngle for 2D vectors: the clamped arccosine of the normalized dot product, negated
 * when their 3D cross product has negative Z.
 */
using System;

namespace Microsoft.Xna.Framework
{
    static class Vector2Extensions
    {
		public static float SignedAngle(this Vector2 me, Vector2 other)
		{
		    me.Normalize();
		    other.Normalize();

		    double angle = Math.Acos(MathHelper.Clamp(Vector2.Dot(me, other), -1, 1));

		    if (Vector3.Cross(new Vector3(me, 0), new Vector3(other, 0)).Z < 0)
		    {
		        angle = -angle;
		    }

		    return (float)angle;
		}
	}
}
