/*
 * A node in a transform hierarchy: a Basis orientation plus a position relative to an optional
 * parent node. Matrix maps local coordinates to world by applying the local rotation, then the
 * translation, then each ancestor's matrix. InverseMatrix goes the other way, from world into this
 * bone's local space. The factories build a basis from a surface normal. The Transform and
 * Untransform helpers use these two matrices to move rays, points and vectors between the two
 * spaces.
 */
using System;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    public class BoneTransformation
    {
        public Basis Basis { get; set; }
        public float Tau { get; set; }
        public float Nu { get; set; }
        public float Beta { get; set; }
        public Vector3 RelativePosition { get; set; }
        public BoneTransformation Parent { get; set; }

        /// <summary>
        /// This is recomputed on every read by walking up the Parent chain. XNA multiplies row
        /// vectors, so the leftmost factor applies first.
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                if (Parent == null)
                {
                    return this.Basis.MatrixToBasis() * Matrix.CreateTranslation(this.RelativePosition);
                }
                else
                {
                    return
                        this.Basis.MatrixToBasis() * Matrix.CreateTranslation(this.RelativePosition) * Parent.Matrix;
                }
            }
        }
        public Matrix InverseMatrix
        {
            get
            {
                if (Parent == null)
                {
                    return Matrix.CreateTranslation(-this.RelativePosition) * this.Basis.MatrixFromBasis();
                }
                else
                {
                    return
                        Parent.InverseMatrix * Matrix.CreateTranslation(-this.RelativePosition) * this.Basis.MatrixFromBasis();
                }
            }
        }

        public BoneTransformation(Basis basis)
            : this(basis, new Vector3(0, 0, 0)) { }
        public BoneTransformation(Basis basis, Vector3 translation)
            : this(basis, 0, 0, 0, translation) { }

        /// <summary>
        /// Nu, Tau and Beta are stored here, but neither matrix property reads them.
        /// </summary>
        public BoneTransformation(Basis basis, float nu, float tau, float beta, Vector3 translation)
        {
            this.Basis = basis;
            this.Nu = nu;
            this.Tau = tau;
            this.Beta = beta;
            this.RelativePosition = translation;
        }

        public static BoneTransformation FromNormal(Vector3 normal)
        {
            return FromNormalAndPosition(normal, new Vector3(0, 0, 0));
        }

        public static BoneTransformation FromNormalAndPosition(Vector3 normal, Vector3 position)
        {
            // Normalizing first lets the exact equality tests below match inputs such as (0, 0,
            // 2).
            normal.Normalize();

            // The poles get fixed bases because at a pole the general branch's horizontal
            // projection is zero, which would give a zero binormal.
            if (normal == Vector3.UnitZ)
            {
                return new BoneTransformation(new Basis(Vector3.UnitX, Vector3.UnitZ, -Vector3.UnitY), position);
            }
            else if (normal == -Vector3.UnitZ)
            {
                return new BoneTransformation(new Basis(Vector3.UnitX, -Vector3.UnitZ, Vector3.UnitY), position);
            }
            else if (normal.Z == 0)
            {
                // For a horizontal normal the tangent is UnitZ and the binormal is normal × Z. For
                // example, normal (1, 0, 0) gives binormal (0, -1, 0).
                return new BoneTransformation(new Basis(Vector3.Cross(normal, Vector3.UnitZ), normal, Vector3.UnitZ),
                                              position);
            }
            else
            {
                // pprime is the horizontal part of the normal, flipped when Z is negative. The
                // resulting tangent lies in the vertical plane through the normal.
                var pprime = new Vector3(normal.X, normal.Y, 0);
                if (normal.Z < 0) pprime *= -1;

                var binormal = Vector3.Cross(pprime, normal);
                var tangent = Vector3.Cross(binormal, normal);

                binormal.Normalize();
                tangent.Normalize();

                var basis = new Basis(binormal, normal, tangent);

                return new BoneTransformation(basis, position);
            }
        }

        internal Ray TransformRay(Ray ray)
        {
            // The origin is mapped as a point, so translation applies, and the direction as a
            // normal, so only rotation applies.
            return new Ray(Vector3.Transform(ray.Origin, this.InverseMatrix), Vector3.TransformNormal(ray.Direction, this.InverseMatrix));
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            return Vector3.Transform(p, this.InverseMatrix);
        }

        internal Vector3 TransformVector(Vector3 v)
        {
            return Vector3.TransformNormal(v, this.InverseMatrix);
        }

        /// <summary>
        /// Both Untransform helpers use Matrix, mapping local values back into world space.
        /// </summary>
        internal Vector3 UntransformVector(Vector3 v)
        {
            return Vector3.TransformNormal(v, this.Matrix);
        }

        internal Vector3 UntransformPoint(Vector3 p)
        {
            return Vector3.Transform(p, this.Matrix);
        }
    }
}
