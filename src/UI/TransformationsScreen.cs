/*
 * Builds a test scene: a root part with 32 lollipop parts placed on latitude and longitude rings,
 * each carrying six small guns, all linked as a transform hierarchy. Draw renders the tree
 * recursively and adds coloured axis lines. Arrow keys and middle-button drags orbit the camera,
 * the wheel zooms, and Escape goes to the menu. Clicking or moving the mouse casts a ray, clears
 * the previous highlight and marks the first part hit, which is then drawn green.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Geometry.Intersections;
using Eldedex.RaldaNia.Input;
using Ray = Eldedex.RaldaNia.Geometry.Ray;

namespace Eldedex.RaldaNia.UI
{
    public class TransformationsScreen : Screen
    {
        private SampleShip ship;
        /// <summary>
        /// This is the part highlighted last. The mouse handler clears its Selected flag before
        /// picking again.
        /// </summary>
        private SampleShipPart previousPart;

        private List<GameObject> selectedGameObjects;

        public List<GameObject> SelectedGameObjects
        {
            get { return selectedGameObjects; }
            set { selectedGameObjects = value; }
        }

        public TransformationsScreen()
        {
            ship = new SampleShip();
            // FromNormal(UnitY) takes the horizontal branch and yields the standard basis, so the
            // parentless root's Matrix is the identity.
            ship.Root = new SampleShipPart(BoneTransformation.FromNormal(Vector3.UnitY), AssetManager.GetAsset<Model>("Models/Sphere"), null);
            ship.Root.Name = "Root";

            Camera = new Camera();
            Camera.Phi = MathHelper.ToRadians(20);
            Camera.TargetType = CameraTargetType.Position;
            Camera.Target = new Vector3(0, 0, 0);
            Camera.Distance = 8;
            Camera.UpdateProjectionMatrix();

            this.KeyPressed += TransformationsScreen_KeyPress;
            this.MouseClick += TransformationsScreen_MouseClick;
            // MouseMoved shares the click handler, so hovering alone changes the selection.
            this.MouseMoved += TransformationsScreen_MouseClick;
            this.MouseWheelChanged += TransformationsScreen_MouseWheelChanged;
            this.MouseDragged += TransformationsScreen_MouseDragged;

            // Rings of parts are placed by latitude and longitude: 4 x 8 gives 32 lollipops.
            int latitudeDivisions = 4;
            int longitudeDivisions = 8;
            for (int lati = 0; lati < latitudeDivisions; lati++)
            {
                for (int longi = 0; longi < longitudeDivisions; longi++)
                {
                    float longitude = longi * 2 * MathHelper.Pi / longitudeDivisions;
                    // Latitude skips the poles: lati 0 to 3 gives (lati+1)·π/5, that is 36°, 72°,
                    // 108° and 144° from +Z, while longitude steps by 45°.
                    float latitude = (lati + 1) * MathHelper.Pi / (latitudeDivisions + 1);

                    float radius = 1.0f;

                    // This converts spherical to Cartesian coordinates with Z as the polar axis.
                    // For example, lati 0 and longi 0 give about (0.588, 0, 0.809).
                    double x = Math.Sin(latitude) * Math.Cos(longitude);
                    double y = Math.Sin(latitude) * Math.Sin(longitude);
                    double z = Math.Cos(latitude);

                    var vector = new Vector3((float)x, (float)y, (float)z);

                    // Position equals the unit normal, so each lollipop sits on the unit sphere
                    // facing outward. No normal here is a pole or horizontal, so
                    // FromNormalAndPosition takes its general branch.
                    SampleShipPart lollipop = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(vector, vector * radius),
                        AssetManager.GetAsset<Model>("Models/Lollipop"),
                        null);
                    lollipop.Name = "Lollipop at (" + lati + "," + longi + ")";
                    ship.Root.Children.Add(lollipop);
                    lollipop.Parent = ship.Root;
                    // Children drives the recursive draw and the pick, and Transform.Parent makes
                    // the child's Matrix include the root's.
                    lollipop.Transform.Parent = ship.Root.Transform;

                    // Every gun is placed in the lollipop's local frame, 0.5 from (0, 2, 0) along
                    // its own normal.
                    SampleShipPart topGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(new Vector3(0, 1, 0), new Vector3(0, 2.5f, 0)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    topGun.Name = "Top";
                    lollipop.Children.Add(topGun);
                    topGun.Parent = lollipop;
                    topGun.Transform.Parent = lollipop.Transform;

                    SampleShipPart leftGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(new Vector3(-1, 0, 0), new Vector3(-0.5f, 2.0f, 0)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    leftGun.Name = "Left";
                    lollipop.Children.Add(leftGun);
                    leftGun.Parent = lollipop;
                    leftGun.Transform.Parent = lollipop.Transform;

                    var diagonalNormal = new Vector3(-1, 1, 0);
                    diagonalNormal.Normalize();

                    SampleShipPart topLeftGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(diagonalNormal, new Vector3(-0.353553f, 2.353553f, 0)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    topLeftGun.Name = "TopLeft";
                    lollipop.Children.Add(topLeftGun);
                    topLeftGun.Parent = lollipop;
                    topLeftGun.Transform.Parent = lollipop.Transform;

                    SampleShipPart rightGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(new Vector3(1, 0, 0), new Vector3(0.5f, 2.0f, 0)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    rightGun.Name = "Right";
                    lollipop.Children.Add(rightGun);
                    rightGun.Parent = lollipop;
                    rightGun.Transform.Parent = lollipop.Transform;

                    diagonalNormal = new Vector3(1, 1, 0);
                    diagonalNormal.Normalize();
                    SampleShipPart topRightGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(diagonalNormal, new Vector3(0.353553f, 2.353553f, 0)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    topRightGun.Name = "TopRight";
                    lollipop.Children.Add(topRightGun);
                    topRightGun.Parent = lollipop;
                    topRightGun.Transform.Parent = lollipop.Transform;

                    SampleShipPart frontGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(new Vector3(0, 0, 1), new Vector3(0, 2.0f, 0.5f)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    frontGun.Name = "Front";
                    lollipop.Children.Add(frontGun);
                    frontGun.Parent = lollipop;
                    frontGun.Transform.Parent = lollipop.Transform;

                    SampleShipPart backGun = new SampleShipPart(
                        BoneTransformation.FromNormalAndPosition(new Vector3(0, 0, -1), new Vector3(0, 2.0f, -0.5f)),
                        AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                        null);
                    backGun.Name = "Back";
                    lollipop.Children.Add(backGun);
                    backGun.Parent = lollipop;
                    backGun.Transform.Parent = lollipop.Transform;
                }
            }
        }

        public override void Draw(DrawProperties properties)
        {
            properties.Camera = this.Camera;
            // Depth testing is turned on so that nearer parts hide farther ones. A new state
            // object is made on each Draw.
            properties.GraphicsDevice.DepthStencilState = new DepthStencilState { DepthBufferEnable = true };
            DrawShipPart(ship.Root, properties);

            // Axis guides, each running from -1.5 to 10: X is red, Y is green and Z is blue.
            LineRenderer.DrawLine(properties.Camera, new Vector3(-1.5f, 0, 0), new Vector3(10, 0, 0), Color.Red);
            LineRenderer.DrawLine(properties.Camera, new Vector3(0, -1.5f, 0), new Vector3(0, 10, 0), Color.Green);
            LineRenderer.DrawLine(properties.Camera, new Vector3(0, 0, -1.5f), new Vector3(0, 0, 10), Color.Blue);
            base.Draw(properties);
        }

        private void DrawShipPart(SampleShipPart part, DrawProperties properties)
        {
            // Leaf parts, which are the guns here, are drawn at half scale. The scale is applied
            // in local space before the bone Matrix, so it shrinks the model without moving it.
            this.Draw(part.Model, part.Selected, (part.Children.Count == 0 ? Matrix.CreateScale(0.5f) : Matrix.Identity) * part.Transform.Matrix, properties);
            foreach (var child in part.Children)
            {
                DrawShipPart(child, properties);
            }
        }

        /// <summary>
        /// Each mesh effect is cast to BasicEffect in the foreach, so a model carrying any other
        /// effect type throws. Settings are written immediately before each mesh draws.
        /// </summary>
        public void Draw(Model model, bool selected, Matrix worldMatrix, DrawProperties properties)
        {
            foreach (var mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = worldMatrix;
                    effect.View = properties.Camera.ViewMatrix;
                    effect.Projection = properties.Camera.ProjectionMatrix;
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    effect.SpecularColor = Color.Black.ToVector3();
                    effect.DiffuseColor = (selected ? Color.Green.ToVector3() : Color.White.ToVector3());
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// While held, the arrow keys change the camera angles by 0.01 per update: Left and Right
        /// change Theta, Up and Down change Phi.
        /// </summary>
        public override void Update(UpdateProperties updateProperties)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                Camera.Theta += 0.01f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                Camera.Theta -= 0.01f;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                Camera.Phi -= 0.01f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                Camera.Phi += 0.01f;
            }
        }

        private void TransformationsScreen_KeyPress(object sender, KeyboardEventArgs args)
        {
            if (args.Key == Keys.Escape)
            {
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
            }
        }

        /// <summary>
        /// count records how many parts DoMouseSelection visited during the last pick. It is reset
        /// on each event and printed to the console.
        /// </summary>
        private int count = 0;
        void TransformationsScreen_MouseClick(object sender, MouseEventArgs args)
        {
            count = 0;
            Ray ray = Camera.Unproject(new Vector2(args.CurrentState.X, args.CurrentState.Y));

            // The old highlight is cleared before picking, so a miss leaves nothing selected.
            if (previousPart != null)
            {
                previousPart.Selected = false;
            }
            var part = DoMouseSelection(ray, ship.Root);
            previousPart = part;
            if (previousPart != null)
            {
                previousPart.Selected = true;
            }
            Console.WriteLine(count);
        }

        /// <summary>
        /// This is a depth-first search that tests each part before its children and returns the
        /// first hit. A hit parent is returned even if a child would be hit nearer to the ray
        /// origin.
        /// </summary>
        private SampleShipPart DoMouseSelection(Ray ray, SampleShipPart sampleShipPart)
        {
            count++;
            // The world ray is moved into this part's local space, so every part is tested against
            // the same radius-0.5 sphere at its local origin.
            var transformedRay = sampleShipPart.Transform.TransformRay(ray);
            var intersection = new RaySphereIntersector().GetNearestIntersectionValue(transformedRay, new Sphere { Radius = 0.5f });
            // Only whether a hit exists matters; the hit distance is not used.
            if (intersection != null)
            {
                return sampleShipPart;
            }
            else
            {
                foreach (var child in sampleShipPart.Children)
                {
                    var s = DoMouseSelection(ray, child);
                    if (s != null)
                    {
                        return s;
                    }
                }

                return null;
            }
        }

        void TransformationsScreen_MouseWheelChanged(object sender, MouseWheelEventArgs args)
        {
            // Each 120-unit wheel step scales Distance by 1.05 in the opposite direction. A Delta
            // of +120 gives 1.05^-1 ≈ 0.952, and a Delta of -240 gives 1.05^2 = 1.1025.
            Camera.Distance *= (float)Math.Pow(1.05, -args.Delta / 120.0f);
        }

        private void TransformationsScreen_MouseDragged(object sender, MouseEventArgs args)
        {
            // Only middle-button drags orbit the camera, at 0.01 per pixel: horizontal motion
            // changes Theta and vertical motion changes Phi.
            if (args.CurrentState.MiddleButton == ButtonState.Pressed)
            {
                Camera.Theta += (args.CurrentState.X - args.PreviousState.X) * 0.01f;
                Camera.Phi += (args.CurrentState.Y - args.PreviousState.Y) * 0.01f;
            }
        }
    }
}
