/*
 * Implements the ship editor screen: a sidebar grid of part icons and a 3D view of the current
 * ShipDesign to its right. Clicking an icon selects a part template. Moving the mouse casts a
 * camera ray into the design to find the nearest attachment surface, and clicking places a copy of
 * the template there as a child of the part that was hit. shipDesign is only created when the
 * screen activates, so Activating must run before mouse events or Draw.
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
using Eldedex.RaldaNia.UI;
using Ray = Eldedex.RaldaNia.Geometry.Ray;

namespace Eldedex.RaldaNia.UI {
    class ShipSelectionPoint {
        ShipPart shipPart;

        /// <summary>
        /// Gets or sets the ShipPart which is being intersected with.
        /// </summary>
        internal ShipPart ShipPart {
            get { return shipPart; }
            set { shipPart = value; }
        }

        IntersectionData intersectionData;

        /// <summary>
        /// Gets or sets the IntersectionData which specifies the position on the above ShipPart which was intersected with.
        /// </summary>
        internal IntersectionData IntersectionData {
            get { return intersectionData; }
            set { intersectionData = value; }
        }
    }

    public class ShipyardScreen : Screen {
        MarginImage backgroundNormal;
        MarginImage backgroundSelected;

        /// <summary>
        /// Pixels reserved for the sidebar. The 3D viewport starts at this X offset both in the
        /// camera's ScreenProperties and in Draw, and the two must agree for unprojection to match
        /// what is shown.
        /// </summary>
        int sidebarWidth = 400;

        public ShipyardScreen() {
            this.KeyPressed += ShipyardScreen_KeyPress;
            this.MouseWheelChanged += Screen_MouseWheelChanged;
            this.MouseDragged += Screen_MouseDragged;

            this.Activating += ShipyardScreen_Activating;
            
            // Replaces the camera made by the base Screen constructor with one that orbits the
            // origin at distance 20 with a Phi of 20 degrees.
            Camera = new Camera();
            Camera.Phi = MathHelper.ToRadians(20);
            Camera.TargetType = CameraTargetType.Position;
            Camera.Target = new Vector3(0, 0, 0);
            Camera.Distance = 20;

            Camera.ScreenProperties = new ScreenProperties() {
                ScreenWidth = GlobalSettings.WindowWidth - sidebarWidth,
                ScreenHeight = GlobalSettings.WindowHeight,
                Viewport = new Viewport(sidebarWidth, 0, GlobalSettings.WindowWidth - sidebarWidth, GlobalSettings.WindowHeight)
            };

            // Recomputed after ScreenProperties is assigned, so the projection uses the narrowed
            // viewport width rather than the full window.
            Camera.UpdateProjectionMatrix();

            FlowGrid partListTabContainer = new FlowGrid(4, 64, 64);
            partListTabContainer.Bounds = new Rectangle(100, 100, 300, 500);
            partListTabContainer.CellSpacing = 8;
            partListTabContainer.Padding = 8;

            MarginImage partListTabContainerGlass = new MarginImage(AssetManager.GetAsset<Texture2D>("Theme/BlueBackdrop"), 2);
            backgroundNormal = new MarginImage(AssetManager.GetAsset<Texture2D>("Theme/AccentRectangle"), 5);
            backgroundSelected = new MarginImage(AssetManager.GetAsset<Texture2D>("Theme/AccentRectangleHighlight"), 5);

            partListTabContainer.Background = partListTabContainerGlass;

            // Icon order matters: partDictionary below looks children up by index, so Children[1]
            // to Children[3] must stay the buildup block, the dish and the gun.
            partListTabContainer.AddControl(new PictureBox() { Background = backgroundNormal, Image = AssetManager.GetAsset<Texture2D>("UI/ShipyardIcons/CruiserHull") });
            partListTabContainer.AddControl(new PictureBox() { Background = backgroundNormal, Image = AssetManager.GetAsset<Texture2D>("UI/ShipyardIcons/BuildupHullPiece") });
            partListTabContainer.AddControl(new PictureBox() { Background = backgroundNormal, Image = AssetManager.GetAsset<Texture2D>("UI/ShipyardIcons/CommDish") });
            partListTabContainer.AddControl(new PictureBox() { Background = backgroundNormal, Image = AssetManager.GetAsset<Texture2D>("UI/ShipyardIcons/SmallGun") });

            AddControl(partListTabContainer);

            foreach (PictureBox picBox in partListTabContainer.Children) {
                picBox.MouseClick += flowGridItem_MouseClick;
            }

            // Children[0], the hull icon, gets no entry, so selecting it makes the ContainsKey
            // checks fail and nothing is previewed or placed.
            partDictionary = new Dictionary<Control, ShipPart>();
            // The Cast Entry is the entire hull. There is no need to assign it an AttachmentSurfaces object.
            partDictionary[partListTabContainer.Children[1]] = new ShipPart() {
                Name = "Buildup Block", 
                Model = AssetManager.GetAsset<Model>("Models/BuildingBlocks/BuildupHullPiece"),
                AttachmentSurfaces = AttachmentSurfaces.FromModel(AssetManager.GetAsset<Model>("Models/AttachPoints/BuildupBlockAttachPoints"))
            };
            partDictionary[partListTabContainer.Children[2]] = new ShipPart() {
                Name = "Communications Dish",
                Model = AssetManager.GetAsset<Model>("Models/BuildingBlocks/CommDish"),
                AttachmentSurfaces = AttachmentSurfaces.Empty        
            };
            partDictionary[partListTabContainer.Children[3]] = new ShipPart() {
                Name = "Small Gun",
                Model = AssetManager.GetAsset<Model>("Models/BuildingBlocks/SmallGun"),
                AttachmentSurfaces = AttachmentSurfaces.Empty
            };

            this.MouseMoved += ShipyardScreen_MouseMoved;
            this.MouseClick += ShipyardScreen_MouseClicked;
        }

        #region ShipyardScreen Members

        /// <summary>
        /// activeItem is the selected icon or null. shipDesign is null until
        /// ShipyardScreen_Activating runs. intersectionPoint caches the hover hit from the last
        /// mouse move for use in Draw.
        /// </summary>
        PictureBox activeItem;
        ShipDesign shipDesign;
        Dictionary<Control, ShipPart> partDictionary;
        ShipSelectionPoint intersectionPoint = null;
        float spineMountTolerance = 0.25f;

        #endregion

        #region ShipyardScreen Event Handlers

        /// <summary>
        /// Restores the previously selected icon's normal background and highlights the clicked
        /// one, so at most one icon shows the selected background.
        /// </summary>
        private void flowGridItem_MouseClick(object sender, EventArgs args) {
            if (sender is PictureBox) {
                if (activeItem != null) {
                    activeItem.Background = backgroundNormal;
                }
                activeItem = (PictureBox)sender;
                if (activeItem != null) {
                    activeItem.Background = backgroundSelected;
                }
            }
        }

        /// <summary>
        /// A middle-button drag orbits the camera at 0.01 radians per pixel: a 100 pixel drag to
        /// the right adds 1 radian to Theta, and vertical motion changes Phi the same way.
        /// </summary>
        internal void Screen_MouseDragged(object sender, MouseEventArgs args) {
            if (args.CurrentState.MiddleButton == ButtonState.Pressed) {
                Camera.Theta += (args.CurrentState.X - args.PreviousState.X) * 0.01f;
                Camera.Phi += (args.CurrentState.Y - args.PreviousState.Y) * 0.01f;
            }
        }

        /// <summary>
        /// Each wheel step of 120 scales Distance by 1.05 raised to minus the step count. One step
        /// up turns 20 into about 19.05, and one step down turns it into 21.
        /// </summary>
        private void Screen_MouseWheelChanged(object sender, MouseWheelEventArgs args) {
            Camera.Distance *= (float)Math.Pow(1.05, -args.Delta / 120f);
        }

        /// <summary>
        /// Registers the pressing of the Escape (ESC) key within this Screen.
        /// </summary>
        private void ShipyardScreen_KeyPress(object sender, KeyboardEventArgs args) {
            if (args.Key == Keys.Escape) {
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
            }
        }

        /// <summary>
        /// Brings the world-space picking ray into each part's local space through that part's
        /// BoneTransformation, tests it against the part's attachment surfaces, and keeps the hit
        /// with the smallest T. Returns null when the design has no parts or nothing is hit. On
        /// equal T the earlier part wins, because the comparison is strict.
        /// </summary>
        private ShipSelectionPoint FindShipIntersection(Ray pickingRay, ShipDesign shipDesign) {
            ShipSelectionPoint nearestIntersection = null;
            foreach (ShipPart part in shipDesign.ShipParts) {
                Ray partRay = part.BoneTransformation.TransformRay(pickingRay);
                AttachmentSurfaces attachSurfaces = part.AttachmentSurfaces;
                IntersectionData intersectionData =  attachSurfaces.FindIntersection(partRay);

                if (intersectionData == null) {
                    continue;
                }
                else if (nearestIntersection == null || intersectionData.T < nearestIntersection.IntersectionData.T) {
                    nearestIntersection = new ShipSelectionPoint(){ ShipPart=part, IntersectionData=intersectionData };
                }
            }
            return nearestIntersection;
        }

        private void ShipyardScreen_MouseMoved(object sender, MouseEventArgs args) {
            // Unprojects the cursor into a ray on every move; the result, possibly null, drives
            // the placement preview in Draw.
            Ray cursorRay = Camera.Unproject(new Vector2(args.CurrentState.X, args.CurrentState.Y));

            intersectionPoint = FindShipIntersection(cursorRay, shipDesign);
        }

        private void ShipyardScreen_MouseClicked(object sender, MouseEventArgs args) {
            // Recomputes the hit from the click position instead of using the cached field, which
            // this local variable shadows.
            ShipSelectionPoint intersectionPoint = FindShipIntersection(Camera.Unproject(new Vector2(args.CurrentState.X, args.CurrentState.Y)), shipDesign);
            if (intersectionPoint != null && activeItem != null && partDictionary.ContainsKey(activeItem)) {
                ShipPart parentPart = intersectionPoint.ShipPart;
                ShipPart partToAdd = partDictionary[activeItem];
                // A fresh part is built from the template so each placement gets its own
                // BoneTransformation and Parent, while reusing the template's Name, Model and
                // AttachmentSurfaces.
                ShipPart newShipPart = new ShipPart() {
                    Name = partToAdd.Name,
                    Model = partToAdd.Model,
                    AttachmentSurfaces = partToAdd.AttachmentSurfaces
                };

                // Orients the new part along the hit surface normal at the hit position. The
                // Parent setter on the next line links this transformation, so it has to be
                // assigned first.
                newShipPart.BoneTransformation = BoneTransformation.FromNormalAndPosition(intersectionPoint.IntersectionData.SurfaceNormal, intersectionPoint.IntersectionData.Position);
                newShipPart.Parent = parentPart; // This must be done before appending bones or else wrong BindPoseTransforms will be used.
                shipDesign.AddShipPart(newShipPart);
            }
        }

        #endregion

        #region Draw Methods

        public override void Draw(DrawProperties drawProperties) {
            drawProperties.Camera = Camera;
            
            // The original viewport is saved and restored before base.Draw. This lets the sidebar
            // controls and the cursor draw across the full window while 3D content is clipped to
            // the area right of the sidebar.
            Viewport save = drawProperties.GraphicsDevice.Viewport;
            drawProperties.GraphicsDevice.Viewport = new Viewport(sidebarWidth, 0, GlobalSettings.WindowWidth - sidebarWidth, GlobalSettings.WindowHeight);

            LineRenderer.DrawCircle(Camera, new Circle(10), Color.White);

            shipDesign.Draw(drawProperties);

            // Draw the new object currently being hovered over by the mouse at 50% transparency
            if (intersectionPoint != null && activeItem != null && partDictionary.ContainsKey(activeItem)) {
                ShipPart parentPart = intersectionPoint.ShipPart;
                ShipPart partToAdd = partDictionary[activeItem];
                ShipPart newShipPart = new ShipPart() {
                    Model = partToAdd.Model,
                    AttachmentSurfaces = partToAdd.AttachmentSurfaces
                };

                // The preview is placed exactly as a click would place it, so it matches the
                // eventual part. It has no Name and is rebuilt every frame rather than kept.
                newShipPart.BoneTransformation = BoneTransformation.FromNormalAndPosition(intersectionPoint.IntersectionData.SurfaceNormal, intersectionPoint.IntersectionData.Position);
                newShipPart.Parent = parentPart;
                newShipPart.Transparency = 0.5f;
                newShipPart.Draw(drawProperties);
            }

            drawProperties.GraphicsDevice.Viewport = save;

            base.Draw(drawProperties);

            // SpriteBatch passes in base.Draw leave depth testing off, so it is turned back on for
            // the next frame's 3D drawing.
            drawProperties.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
        }

        #endregion

        /// <summary>
        /// Each activation starts a new design that contains only the root hull, with its
        /// attachment surfaces and no parent, so leaving the screen and returning discards earlier
        /// placements.
        /// </summary>
        private void ShipyardScreen_Activating(object sender, EventArgs args) {
            shipDesign = new ShipDesign();
            shipDesign.AddShipPart(new ShipPart() { Name="Root", Model = AssetManager.GetAsset<Model>("Models/BuildingBlocks/HullCruise"), 
                AttachmentSurfaces = AttachmentSurfaces.FromModel(AssetManager.GetAsset<Model>("Models/AttachPoints/HullCruiseAttachPoints"))
            });
        }
    }
}
