/*
 * Moves a projectile in a straight line toward a fixed target point by up to Speed units per
 * update. On arrival it marks itself dead so Battle removes it. It draws the cached bullet model
 * at its position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Eldedex.RaldaNia.CameraSystem;

namespace Eldedex.RaldaNia
{
    public class Bullet : GameObject
    {
        private Vector3 target;
        public Vector3 Target
        {
            get { return target; }
            set { target = value; }
        }

        private float speed;
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public override void Update(UpdateProperties updateProperties)
        {
            // Speed is a distance per update and is not scaled by elapsed game time.
            var direction = Target - Position;
            direction.Normalize();
            var distance = (Target - Position).Length();
            // Anything under one unit counts as arrival. A step never passes Target, so a fast
            // bullet stops on it and is marked dead on the next update.
            if (distance < 1.0)
            {
                IsAlive = false;
            }
            else
            {
                // Example: with Speed 5 and 12 units left the bullet moves 5; with 3 units left it
                // moves exactly 3.
                Position += direction * Math.Min(Speed, distance);
            }
        }

        public override void Draw(DrawProperties drawProperties)
        {
            DrawBasicModel(drawProperties.GameTime, drawProperties.Camera, AssetManager.GetAsset<Model>("Models/Bullet"));
        }

        public void DrawBasicModel(GameTime gameTime, Camera camera, Model model)
        {
            foreach (var mesh in model.Meshes)
            {
                foreach (var effect in mesh.Effects)
                {
                    // Each mesh effect must be a BasicEffect, or this cast throws
                    // InvalidCastException.
                    BasicEffect basicEffect = (BasicEffect)(effect);
                    // The world matrix is a pure translation, so the model is drawn unrotated and
                    // unscaled.
                    basicEffect.World = Matrix.CreateTranslation(Position);
                    basicEffect.View = camera.ViewMatrix;
                    basicEffect.Projection = camera.ProjectionMatrix;

                    basicEffect.EnableDefaultLighting();
                }
                mesh.Draw();
            }
        }
    }
}
