/*
 * Draws debug lines and circles in world space through one shared effect and graphics device. Both
 * static properties must be set before any draw call. The effect needs World, View and Projection
 * parameters, and every method sets these from the camera, with an identity world matrix. Each
 * method builds a small array of colored vertices and draws it once for every pass of the effect's
 * current technique. DrawFadedLine picks between a four-point strip and, for short lines, a
 * three-point strip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia.Geometry;

namespace Eldedex.RaldaNia
{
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
        /// Two vertices drawn as one LineList primitive, both in the same color.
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
        /// Lines at least twice fadedLength long become a strip of three segments whose inner
        /// points lie fadedLength in from each end. For v1 = (0,0,0), v2 = (10,0,0) and fadedLength
        /// 2, the points are at x = 0, 2, 8 and 10. An end is drawn fully transparent unless its
        /// solid flag is set.
        /// </summary>
        public static void DrawFadedLine(Camera camera, Vector3 v1, Vector3 v2, float fadedLength, Boolean startSolid, Boolean endSolid, Color color)
        {
            Vector3 direction = (v2 - v1);

            if (direction.Length() < fadedLength * 2)
            {
                DrawShortenedFadedLine(camera, v1, v2, fadedLength, color);
            }
            else
            {
                direction.Normalize();
                VertexPositionColor[] vertexData = new VertexPositionColor[4];

                // Only alpha is zeroed, so the fade keeps the line's RGB.
                Color fadedColor = color;
                fadedColor.A = 0;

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
        /// Used for lines shorter than twice fadedLength. Both ends are transparent, because the
        /// solid flags are not passed here, and the midpoint is scaled by relative, which is half
        /// the length over fadedLength. For length 2 and fadedLength 2, relative is 0.5, so the
        /// midpoint has half alpha and half RGB. A zero-length line gives a fully transparent
        /// midpoint.
        /// </summary>
        private static void DrawShortenedFadedLine(Camera camera, Vector3 v1, Vector3 v2, float fadedLength, Color color)
        {
            float relative = ((v2 - v1).Length() / 2) / fadedLength;

            VertexPositionColor[] vertexData = new VertexPositionColor[3];

            Color fadedColor = color;
            fadedColor.A = 0;
            Color fullAlphaColor = new Color(((float)color.R / 255) * relative, ((float)color.G / 255) * relative, ((float)color.B / 255) *
                relative, relative);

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
        /// Points are placed in the XZ plane at y = 0. Circle.Center.X becomes x and
        /// Circle.Center.Y becomes z. With 32 segments there are 33 vertices, spaced 2π/32 apart.
        /// </summary>
        public static void DrawCircle(Camera camera, Circle circle, int segments, Color color)
        {
            var vertexData = new VertexPositionColor[segments + 1];
            for (int i = 0; i < segments; i++)
            {
                float x = (float)Math.Cos(((float)i / segments) * MathHelper.TwoPi) * circle.Radius + circle.Center.X;
                float y = 0f;
                float z = (float)Math.Sin(((float)i / segments) * MathHelper.TwoPi) * circle.Radius + circle.Center.Y;
                vertexData[i] = new VertexPositionColor(new Vector3(x, y, z), color);

            }
            // Repeating the first point closes the loop, so the strip draws exactly segments
            // lines.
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
        /// Uses 32 segments.
        /// </summary>
        public static void DrawCircle(Camera camera, Circle circle, Color color)
        {
            DrawCircle(camera, circle, 32, color);
        }
    }
}
