/*
 * Builds a list of triangles from a model's mesh data and finds where a ray first hits them.
 * FromModel reads each mesh part's vertex and index buffers and turns every indexed primitive into
 * a triangle, swapping the second and third corners. FindIntersection tests every stored triangle
 * and keeps the hit with the smallest ray parameter. It skips triangles whose normal points the
 * same way as the ray, so only surfaces facing the ray can be hit. Empty is one shared instance
 * with no triangles, for which FindIntersection returns null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using System;
using Microsoft.Xna.Framework;
using Eldedex.RaldaNia.Geometry.Intersections;
using Eldedex.RaldaNia.Geometry;

namespace Eldedex.RaldaNia
{
    public class AttachmentSurfaces
    {
        private List<Eldedex.RaldaNia.Geometry.Triangle> triangles;
        public List<Eldedex.RaldaNia.Geometry.Triangle> Triangles {
            get { return triangles; }
            set { triangles = value; }
        }
        private AttachmentSurfaces(List<Eldedex.RaldaNia.Geometry.Triangle> triangles) {
            Triangles = triangles;
        }

        /// <summary>
        /// Indices are read as 16-bit values, so this expects index buffers in that format. Each
        /// triangle takes indices at i, i+2, i+1 from StartIndex, which reverses the winding order,
        /// and VertexOffset is added before looking up positions.
        /// </summary>
        public static AttachmentSurfaces FromModel(Model model) {
            List<Eldedex.RaldaNia.Geometry.Triangle> triangles = new List<Eldedex.RaldaNia.Geometry.Triangle>();
            foreach (var mesh in model.Meshes) {
                foreach (var meshPart in mesh.MeshParts) {
                    int VertCount = meshPart.VertexBuffer.VertexCount;
                    VertexPositionNormal[] Verts = new VertexPositionNormal[VertCount];
                    meshPart.VertexBuffer.GetData<VertexPositionNormal>(Verts);
                    int IndiceCount = meshPart
                        .IndexBuffer
                        .IndexCount;
                    ushort[] Indices = new ushort[IndiceCount];
                    meshPart.IndexBuffer.GetData<ushort>(Indices);
                    int nPrim = meshPart.PrimitiveCount;
                    int startidx = meshPart.StartIndex;
                    int numVertexOffset = meshPart.VertexOffset;

                    for (int i = 0; i < (nPrim * 3); i += 3) {
                        int A = Indices[startidx + i];
                        int B = Indices[startidx + i + 2];
                        int C = Indices[startidx + i + 1];
                        triangles.Add(new Eldedex.RaldaNia.Geometry.Triangle(Verts[numVertexOffset + A].Position,
                            Verts[numVertexOffset + B].Position, Verts[numVertexOffset + C].Position));
                    }
                }
            }
            return new AttachmentSurfaces(triangles);
        }

        public static readonly AttachmentSurfaces Empty =
            new AttachmentSurfaces(new List<Eldedex.RaldaNia.Geometry.Triangle>());

        /// <summary>
        /// Returns null when no triangle facing the ray is hit. For example, hits at T = 5 and then
        /// T = 3 leave the result at T = 3, with its position from ray.PointAt(3) and that
        /// triangle's normal.
        /// </summary>
        public IntersectionData FindIntersection(Eldedex.RaldaNia.Geometry.Ray ray) {
            RayTriangleIntersector intersector = new RayTriangleIntersector();
            IntersectionData nearest = null;
            int i = 0;
            foreach (Eldedex.RaldaNia.Geometry.Triangle t in Triangles) {
                i++;
                if (FacingSameWay(t, ray))
                    continue;
                float? value = intersector.GetNearestIntersectionValue(ray, t);
                if (value.HasValue) {
                    float val = value.Value;
                    if (nearest == null || val < nearest.T) {
                        nearest = new IntersectionData();
                        nearest.T = val;
                        nearest.Position = ray.PointAt(val);
                        nearest.SurfaceNormal = t.Normal;
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// Returns the angle in radians between the vectors. The cosine is clamped to [-1, 1]
        /// because rounding can push it just outside, and Acos would then give NaN.
        /// </summary>
        private double AngleBetween(Vector3 v1, Vector3 v2) {
            float dotProduct = Vector3.Dot(v1, v2);

            return Math.Acos(MathHelper.Clamp(dotProduct / (v1.Length() * v2.Length()), -1, 1));
        }

        /// <summary>
        /// True when the angle is under 90 degrees. A normal of (0,0,1) against a direction of
        /// (0,0,-1) gives pi, so that triangle is tested. An exactly perpendicular ray gives pi/2
        /// and is also tested.
        /// </summary>
        private bool FacingSameWay(Eldedex.RaldaNia.Geometry.Triangle t, Eldedex.RaldaNia.Geometry.Ray ray) {
            double angle = AngleBetween(t.Normal, ray.Direction);
            return angle < (Math.PI / 2);
        }
    }
}
