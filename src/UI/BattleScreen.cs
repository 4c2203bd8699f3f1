/*
 * Runs and draws a battle from the view of the first team in Battle.Teams, which counts as the
 * player's team. Update only forwards to Battle.Update. Draw renders the skybox, the objects that
 * team can see, a grid built from circles around its ships and a 500-unit circle at the origin,
 * rings under selected ships, the arena edge and the cursor. The constructor,
 * GetShipVisibilityCircles and IsVisibleToPlayer all index Teams[0], and the constructor also
 * needs that team to own at least one ship.
 */
namespace Eldedex.RaldaNia.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    using Eldedex.RaldaNia.CameraSystem;
    using Eldedex.RaldaNia.Geometry;
    using Eldedex.RaldaNia.Input;

    public class BattleScreen : Screen
    {
        private Skybox skybox;

        private Battle battle;
        public Battle Battle
        {
            get { return this.battle; }
            set { this.battle = value; }
        }
        

        public BattleScreen(Battle battle)
        {
            this.Battle = battle;
            this.SelectedGameObjects = new List<GameObject>();
            this.Camera = new Camera();
            this.Camera.TargetType = CameraTargetType.Object;
            // Ships[0] throws when the first team has no ship, because the camera starts aimed at
            // that ship.
            this.Camera.TargetObject = this.Battle.Teams[0].Ships[0];
            this.Camera.Distance = 20.0f;
            this.skybox = new Skybox(AssetManager.GetAsset<TextureCube>("Skyboxes/PurpleNebulaComplex"), AssetManager.GetAsset<Model>("Models/SkyboxCube"),
                AssetManager.GetAsset<Effect>("Shaders/Skybox"));
            this.KeyPressed += new EventHandler<KeyboardEventArgs>(this.BattleScreen_KeyPressed);
        }

        private void BattleScreen_KeyPressed(object sender, KeyboardEventArgs args)
        {
            if (args.Key == Keys.Escape)
            {
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
            }
        }

        public override void Draw(DrawProperties properties)
        {
            base.Draw(properties);

            // The screen's own camera replaces the one the caller passed, so everything below
            // renders from it.
            properties.Camera = this.Camera;

            //draw the skybox
            this.skybox.Draw(properties.Camera);

            properties.GraphicsDevice.DepthStencilState = new DepthStencilState
            {
                DepthBufferEnable = true
            };

            //draw all the objects
            foreach(GameObject gameObject in this.Battle.GameObjects)
            {
                // Enemy ships outside the player's range are skipped; see IsVisibleToPlayer.
                if (this.IsVisibleToPlayer(gameObject))
                {
                    gameObject.Draw(properties);
                    // Depth testing is set again after each object, so every object starts with it
                    // on, whatever state the previous Draw left.
                    properties.GraphicsDevice.DepthStencilState = new DepthStencilState
                    {
                        DepthBufferEnable = true
                    };
                }
            }

            //draw visibility rings around ships
            IEnumerable<Circle> shipVisibilityCircleObjects = this.GetShipVisibilityCircles();
            // The query is deferred, so it runs again over Battle.GameObjects in each of the three
            // loops that use it.
            foreach(Circle circle in shipVisibilityCircleObjects)
            {
                Circle circleCopy = circle;
                // Each of the player's ships gets a translucent blue 10-unit ring around its grid
                // position.
                circleCopy.Radius = 10;
                LineRenderer.DrawCircle(this.Camera, circleCopy, new Color(0.0f, 0.5f, 1.0f, 0.5f));
            }

            int gridSize = 10;
            GridInCircleBuilder builder = new GridInCircleBuilder(gridSize);
            foreach(Circle circle in shipVisibilityCircleObjects)
            {
                builder.AddCircle(circle, BoundaryType.Faded);
            }
            foreach(Circle circle in shipVisibilityCircleObjects)
            {
                Circle circleCopy = circle;
                circleCopy.Radius = 10;
                builder.RemoveCircle(circleCopy, BoundaryType.Solid);
            }
            // The builder gets circles in this order: 100-unit visibility circles are added with
            // faded boundaries, 10-unit circles around the same ships are removed with solid
            // boundaries, and then the 500-unit circle at the origin is intersected with solid
            // boundaries.
            builder.IntersectCircle(new Circle(new Vector2(0.0f, 0.0f), 500), BoundaryType.Solid);
            
            List<LineSegment> lineSegments = builder.GenerateSegments();

            // The foreach casts each element to BoundaryLineSegment, so GenerateSegments must
            // return only that type here.
            foreach(BoundaryLineSegment segment in lineSegments)
            {
                Color segmentColor = LookupSegmentColor(segment, gridSize);

                // A 2D segment's X and Y map to world X and Z on the y = 0 plane, and each end is
                // flagged by whether its boundary type is Solid.
                LineRenderer.DrawFadedLine(this.Camera, new Vector3(segment.V1.X, 0.0f, segment.V1.Y), 
                    new Vector3(segment.V2.X, 0.0f, segment.V2.Y), 15, 
                    segment.StartType == BoundaryType.Solid, segment.EndType == BoundaryType.Solid, segmentColor);
            }

            // The foreach casts each selected object to Ship, so any other object in
            // SelectedGameObjects throws InvalidCastException.
            foreach (Ship ship in this.SelectedGameObjects)
            {
                // A new ring object is built for each selected ship on every frame, placed one
                // unit below the ship's grid position.
                SimpleGameObject selectionRing = new SimpleGameObject
                {
                    Model = AssetManager.GetAsset<Model>("Models/SelectionRing"),
                    Position = new Vector3(ship.GridPosition.X, -1.0f, ship.GridPosition.Y),
                };

                selectionRing.Draw(properties);
            }

            LineRenderer.DrawCircle(this.Camera, new Circle(new Vector2(0.0f, 0.0f), 500), 400, new Color(1.0f, 1.0f, 1.0f, 0.25f));

            // The cursor is drawn last, in its own sprite batch, so it appears above the scene.
            properties.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            this.Cursor.Draw(properties.MouseInputManager.Position, properties.GameTime, properties.SpriteBatch);
            properties.SpriteBatch.End();
        }

        private static Color LookupSegmentColor(BoundaryLineSegment segment, int gridSize)
        {
            Color segmentColor = new Color(1.0f,1.0f,1.0f,0.05f);
            // Lines lying on a multiple of gridSize*10 are brighter. With gridSize 10, a vertical
            // segment at X = 200 gives 200 / 100 = 2, which equals its int cast, so alpha rises to
            // 0.25; X = 150 gives 1.5 and keeps alpha at 0.05.
            if (segment.V1.X == segment.V2.X && segment.V1.X / (gridSize * 10) == (int)(segment.V1.X / (gridSize * 10)))
            {
                segmentColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            }
            if (segment.V1.Y == segment.V2.Y && segment.V1.Y / (gridSize * 10) == (int)(segment.V1.Y / (gridSize * 10)))
            {
                segmentColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            }
            return segmentColor;
        }

        private IEnumerable<Circle> GetShipVisibilityCircles()
        {
            // Picks the first team's ships and gives each a 100-unit circle around its
            // GridPosition.
            IEnumerable<Circle> shipVisibilityCircleObjects = 
                from gameObject in this.Battle.GameObjects.Cast<GameObject>()
                where gameObject is Ship
                where ((Ship)gameObject).Team == this.Battle.Teams[0]
                select new Circle(((Ship)gameObject).GridPosition, 100f);
            return shipVisibilityCircleObjects;
        }

        public override void Update(UpdateProperties updateProperties)
        {
            this.Battle.Update(updateProperties);
        }

        public List<GameObject> SelectedGameObjects
        {
            get;
            set;
        }

        /// <summary>
        /// Own ships and all non-ship objects are visible. An enemy ship is visible only within 100
        /// units of some first-team ship, because 100 squared is 10000, so no square root is
        /// needed. This test uses the 3D Position, while the drawn circles use GridPosition.
        /// </summary>
        private bool IsVisibleToPlayer(GameObject gameObject)
        {
            if(gameObject is Ship && ((Ship)gameObject).Team == this.Battle.Teams[0])
            {
                return true;
            }
            else if(gameObject is Ship)
            {
                Ship ship = (Ship)gameObject;
                foreach (Ship teamShip in this.Battle.Teams[0].Ships)
                {
                    if ((teamShip.Position - ship.Position).LengthSquared() < 10000f)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
