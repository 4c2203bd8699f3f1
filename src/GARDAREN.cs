using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Geometry.Intersections;

namespace Eldedex.RaldaNia
{
    /// <summary>
    /// Static helpers that draw debug lines and circles. GraphicsDevice and Effect must be set
    /// before any draw call, and the effect must expose World, View and Projection parameters.
    /// </summary>
    public static class LineRenderer
    {
        private static GraphicsDevice graphicsDevice;
        private static Effect effect;

        public static GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
            set { graphicsDevice = value; }
        }

        public static Effect Effect
        {
            get { return effect; }
            set { effect = value; }
        }

        /// <summary>
        /// Draws one segment with a single colour. Each call builds its own two-vertex array and
        /// sets all three matrices.
        /// </summary>
        public static void DrawLine(Camera camera, Vector3 v1, Vector3 v2, Color color)
        {
            VertexPositionColor[] vertexData = new VertexPositionColor[2];
            vertexData[0] = new VertexPositionColor(v1, color);
            vertexData[1] = new VertexPositionColor(v2, color);

            Effect.Parameters["World"].SetValue(Matrix.Identity);
            Effect.Parameters["View"].SetValue(camera.ViewMatrix);
            Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

            foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, vertexData, 0, 1, VertexPositionColor.VertexDeclaration);
            }
        }

        /// <summary>
        /// Draws a line that fades in alpha over fadedLength at each end that is not solid. Alpha
        /// only fades if the effect and blend state use vertex alpha.
        /// </summary>
        public static void DrawFadedLine(Camera camera, Vector3 v1, Vector3 v2, float fadedLength, Boolean startSolid, Boolean endSolid, Color color)
        {
            Vector3 direction = (v2 - v1);

            // If the line is shorter than both fade zones together, they would overlap. For
            // example, a length of 3 with fadedLength 2 takes the three-vertex path instead.
            if (direction.Length() < fadedLength * 2)
            {
                DrawShortenedFadedLine(camera, v1, v2, fadedLength, color);
            }
            else
            {
                // Normalizing here, after the length test, keeps the offsets below in world units.
                // Zero-length lines always take the short path when fadedLength is positive, so
                // they are never normalized.
                direction.Normalize();
                VertexPositionColor[] vertexData = new VertexPositionColor[4];

                Color fadedColor = color;
                fadedColor.A = 0;

                // Four vertices make three strip segments: fade in, solid middle, fade out. The
                // end vertices stay opaque when startSolid or endSolid is set.
                vertexData[0] = new VertexPositionColor(v1, startSolid ? color : fadedColor);
                vertexData[1] = new VertexPositionColor(v1 + direction * fadedLength, color);
                vertexData[2] = new VertexPositionColor(v2 - direction * fadedLength, color);
                vertexData[3] = new VertexPositionColor(v2, endSolid ? color : fadedColor);

                Effect.Parameters["World"].SetValue(Matrix.Identity);
                Effect.Parameters["View"].SetValue(camera.ViewMatrix);
                Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

                foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertexData, 0, 3, VertexPositionColor.VertexDeclaration);
                }
            }
        }

        /// <summary>
        /// Short-line path: transparent at both ends and peaking at the midpoint. startSolid and
        /// endSolid are ignored here.
        /// </summary>
        private static void DrawShortenedFadedLine(Camera camera, Vector3 v1, Vector3 v2, float fadedLength, Color color)
        {
            // This is half the line length as a fraction of fadedLength, always below 1 on this
            // path. For example, length 2 with fadedLength 2 gives 0.5.
            float relative = ((v2 - v1).Length() / 2) / fadedLength;

            VertexPositionColor[] vertexData = new VertexPositionColor[3];

            Color fadedColor = color;
            fadedColor.A = 0;
            Color fullAlphaColor = new Color(((float)color.R / 255) * relative, ((float)color.G / 255) * relative, ((float)color.B / 255) *
                relative, relative);

            // The three vertices give two strip segments, from v1 to the midpoint to v2.
            vertexData[0] = new VertexPositionColor(v1, fadedColor);
            vertexData[1] = new VertexPositionColor((v1+v2) / 2, fullAlphaColor);
            vertexData[2] = new VertexPositionColor(v2, fadedColor);

            Effect.Parameters["World"].SetValue(Matrix.Identity);
            Effect.Parameters["View"].SetValue(camera.ViewMatrix);
            Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

            foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertexData, 0, 2, VertexPositionColor.VertexDeclaration);
            }
        }

        /// <summary>
        /// Draws a circle of the given radius in the plane y = 0. circle.Center.Y is used as the
        /// world Z coordinate.
        /// </summary>
        public static void DrawCircle(Camera camera, Circle circle, int segments, Color color)
        {
            // The extra slot repeats the first point so the strip closes. Drawing the strip needs
            // at least one segment.
            var vertexData = new VertexPositionColor[segments + 1];
            for (int i = 0; i < segments; i++)
            {
                // Points are spaced 2π/segments apart. With 32 segments that is about 11.25° each.
                float x = (float)Math.Cos(((float)i / segments) * MathHelper.TwoPi) * circle.Radius + circle.Center.X;
                float y = 0f;
                float z = (float)Math.Sin(((float)i / segments) * MathHelper.TwoPi) * circle.Radius + circle.Center.Y;
                vertexData[i] = new VertexPositionColor(new Vector3(x, y, z), color);

            }
            vertexData[segments] = vertexData[0];

            Effect.Parameters["World"].SetValue(Matrix.Identity);
            Effect.Parameters["View"].SetValue(camera.ViewMatrix);
            Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

            foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertexData, 0, segments);
            }
        }

        /// <summary>
        /// Uses 32 segments by default.
        /// </summary>
        public static void DrawCircle(Camera camera, Circle circle, Color color)
        {
            DrawCircle(camera, circle, 32, color);
        }
    }
}

namespace Eldedex.RaldaNia.Geometry
{
    /// <summary>
    /// A line given by an origin and a direction. Direction is stored as given and is not
    /// normalized.
    /// </summary>
    public class Line : GeometricObject3D
    {
        private Vector3 origin;

        public Vector3 Origin
        {
            get { return origin; }
            set { origin = value; }
        }
        private Vector3 direction;

        public Vector3 Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public Line()
        {
        }
    }
}

namespace Eldedex.RaldaNia.Geometry.Intersections
{
    /// <summary>
    /// Finds where a ray meets a sphere by solving |o + t·d − c|² = r². The formula assumes
    /// ray.Direction is unit length.
    /// </summary>
    public class RaySphereIntersector : RayIntersector<Sphere>
    {
        public override List<float> GetIntersectionValues(Ray ray, Sphere sphere)
        {
            Vector3 diff = ray.Origin - sphere.Position;

            float rayProjection = Vector3.Dot(ray.Direction, diff);
            // The discriminant is (d·m)² − |m|² + r², where m is the ray origin minus the sphere
            // centre. For example, o = (−5,0,0), d = (1,0,0) and r = 1 give 25 − 25 + 1 = 1, so t
            // = 4 or 6.
            float discriminant = rayProjection * rayProjection - Vector3.Dot(diff, diff) + sphere.Radius * sphere.Radius;

            List<float> result = new List<float>();

            // A negative discriminant means the ray misses the sphere, so the result is empty.
            // Exact zero is a tangent hit with a single t value.
            if (discriminant < 0)
            {
                return result;
            }
            else if (discriminant == 0)
            {
                result.Add(-rayProjection);
                return result;
            }

            // Sorting puts the smaller t first. That value can be negative when the sphere lies
            // behind or around the ray origin, and negative values are not filtered out.
            result.Add(-rayProjection + (float)Math.Sqrt(discriminant));
            result.Add(-rayProjection - (float)Math.Sqrt(discriminant));
            result.Sort();

            return result;
        }

        public override List<Vector3> GetIntersectionPoints(Ray ray, Sphere sphere)
        {
            List<float> intersectionValues = GetIntersectionValues(ray, sphere);

            return intersectionValues.Cast<float>().Select(value => ray.PointAt(value)).ToList();

        }

        /// <summary>
        /// Returns the smallest t, or null if the ray misses.
        /// </summary>
        public override float? GetNearestIntersectionValue(Ray ray, Sphere sphere)
        {
            List<float> intersectionValues = GetIntersectionValues(ray, sphere);

            if (intersectionValues.Count == 0)
                return null;
            return intersectionValues[0];
        }

        public override Vector3? GetNearestIntersectionPoint(Ray ray, Sphere sphere)
        {
            List<float> intersectionValues = GetIntersectionValues(ray, sphere);

            if (intersectionValues.Count == 0)
                return null;
            return ray.PointAt(intersectionValues[0]);
        }
    }
}
namespace Eldedex.RaldaNia.Controllers {
    /// <summary>
    /// Steers a ship toward the first waypoint. A waypoint is dropped once the ship is within
    /// ship.Size of it.
    /// </summary>
    public class WaypointNavigationController : Controller {
        private List<Vector2> waypoints;

        public List<Vector2> Waypoints {
			get { return waypoints; }
			set { waypoints = value; }
		}
        public void Update(Ship ship, GameTime gameTime) {
            // With no waypoints left, the ship stops. Waypoints must not be null.
            if (Waypoints.Count == 0) {
                ship.Speed = 0.0;
                return;
            }
            // Only one waypoint is consumed per update, even if the next one is also within range.
            if ((Waypoints[0] - ship.GridPosition).Length() < ship.Size) {
                Waypoints.RemoveAt(0);
                if (Waypoints.Count == 0) {
                    ship.Speed = 0.0;
                    return;
                }
            }

            // Speed is fixed at thrust divided by mass. There is no slowing on approach.
            ship.Speed = ship.Thrust / ship.Mass;

            Vector2 targetVector = Waypoints[0] - ship.GridPosition;

            // The heading change per update is capped at maneuverability divided by mass. It is
            // applied per call, not scaled by elapsed time.
            double maxTurningRate = ship.Maneuverability / ship.Mass;
            Vector2 gridHeading = new Vector2((float)Math.Cos(ship.Heading), (float)Math.Sin(ship.Heading));

            double angle = gridHeading.SignedAngleBetween(targetVector);

            // The heading turns toward the target by the full angle if that is within the cap,
            // otherwise by the cap in the same direction.
            if (angle > 0) {
                if (angle < maxTurningRate) {
                    ship.Heading += angle;
                } else {
                    ship.Heading += maxTurningRate;
                }
            } else if (angle < 0) {
                if (Math.Abs(angle) < maxTurningRate) {
                    ship.Heading += angle;
                } else {
                    ship.Heading -= maxTurningRate;
                }
            }
        }
    }
}

namespace Eldedex.RaldaNia.UI
{
    public class DragDropEventArgs : EventArgs
    {
        private object data;

        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        public DragDropEventArgs()
        {
        }
    }
}
namespace Eldedex.RaldaNia {
    /// <summary>
    /// Vertex layout of two Vector3 values: position at byte offset 0 and normal at 12, for 24
    /// bytes in total.
    /// </summary>
    public struct VertexPositionNormal {
        public const int SizeInBytes = 24;

        public Vector3 Position;
        public Vector3 Normal;

        public VertexPositionNormal(Vector3 position, Vector3 normal) {
            Position = position;
            Normal = normal;
        }

        public static readonly VertexElement[] VertexElements = new VertexElement[] {
	          new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
              new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
        };
    }
}
