/*
 * Defines a ship that moves on a 2D grid and is shown in 3D, with grid Y mapped to world Z. Each
 * Update lets the Controller act first, then advances heading and position. It then drains hull
 * from a Target within 50 units and sometimes adds a bullet to the Battle. Draw renders the model
 * and a hull bar above it. When HullStrength reaches zero the ship is marked dead, and both Update
 * and Draw then return at once. Setting Team keeps that team's Ships list in step, and the On
 * methods log and raise the matching mouse events.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Teams;
using Eldedex.RaldaNia.Controllers;

namespace Eldedex.RaldaNia
{
    public class Ship : GameObject, Pickable
    {
        /// <summary>
        /// Shared by all ships; it drives the one-in-ten bullet spawn chance per in-range update.
        /// </summary>
        private static Random random = new Random();
        private float hullStrength;
        private Team team;

        public Battle Battle { get; set; }
        public string Name { get; set; }
        public Model Model { get; set; }

        /// <summary>
        /// The mass of the ship, in tonnes
        /// </summary>
        public double Mass { get; set; }

        /// <summary>
        /// The thrust of the ship, in newtons 
        /// </summary>
        public double Thrust { get; set; }

        /// <summary>
        /// The ship's maneuverability, in meters per second-squared
        /// </summary>
        public double Maneuverability { get; set; }

        #region Dynamics

        public Vector2 GridPosition { get; set; }
        public override Vector3 Position
        {
            // Grid X becomes world X and grid Y becomes world Z; the ship always sits at height 0.
            get { return new Vector3(GridPosition.X, 0, GridPosition.Y); }
        }

        /// <summary>
        /// Forward velocity
        /// </summary>
        public double Speed { get; set; }
        public double Heading { get; set; }
        public double AngularVelocity { get; set; }

        /// <summary>
        /// Sets move orders
        /// </summary>
        public Controller Controller { get; set; }

        public float Size { get; set; }

        #endregion

        #region Health

        public float HullStrength
        {
            get
            {
                return hullStrength;
            }
            set
            {
                hullStrength = value;

                // Values at or below zero are clamped to 0 and mark the ship dead. Raising the
                // hull later does not set IsAlive back to true.
                if (hullStrength <= 0)
                {
                    hullStrength = 0;
                    IsAlive = false;
                }
            }
        }
        public float MaxHullStrength { get; set; }

        public float DamagePerSecond { get; set; }

        #endregion

        public bool ShowStatus { get; set; }

        public Ship()
            : base()
        {
            Mass = 1.0;
            Thrust = 0.0;
            Maneuverability = 0.0;
            Size = 1.0f;
            ShowStatus = true;
            // IsAlive must start true, because Update and Draw return early for dead ships.
            IsAlive = true;
        }
        public override void Update(UpdateProperties properties)
        {
            if(!IsAlive)
                return;

            // The Controller runs before movement, so anything it changes on the ship applies in
            // this same update.
            if(Controller != null)
                Controller.Update(this, properties.GameTime);

            // AngularVelocity is added once per update call, while Speed below is scaled by
            // elapsed seconds.
            Heading += AngularVelocity;

            // Heading 0 moves along +X and π/2 along grid +Y. Example: Speed 10 over 0.5 s at
            // heading 0 moves the ship 5 units in X.
            GridPosition += (float)Speed * (float)properties.GameTime.ElapsedGameTime.TotalSeconds * new Vector2((float)Math.Cos(Heading), (float)Math.Sin(Heading));
            
            // Fire at our target
            if(Target != null && !Target.IsAlive)
            {
                Target = null;
            }

            // Damage is scaled by elapsed time. Example: a target 30 units away is in range, and
            // DamagePerSecond 20 over 0.05 s removes 1 hull point.
            if(Target != null && (Target.GridPosition - GridPosition).Length() < 50)
            {
                Target.HullStrength -= (float)(DamagePerSecond * properties.GameTime.ElapsedGameTime.TotalSeconds);

                // This hull loss is applied on every in-range update, whether or not a bullet is
                // spawned.
                if(random.Next(10) == 0)
                {
                    // Battle must be set whenever a target is in range, or this throws.
                    Battle.GameObjects.Add(new Bullet()
                        {
                            Position = new Vector3(GridPosition.X, 0, GridPosition.Y),
                            Target = new Vector3(Target.GridPosition.X, 0, Target.GridPosition.Y),
                            Speed = 0.5f
                        });
                }
            }
        }
        public override void Draw(DrawProperties properties)
        {
            if(!IsAlive)
                return;

            foreach(var modelMesh in Model.Meshes)
            {
                foreach(BasicEffect effect in modelMesh.Effects)
                {
                    // Heading is negated because a positive Y rotation turns +X toward -Z. The
                    // grid maps +Y to +Z, so negating it keeps the model's turn in step with its
                    // movement direction.
                    effect.World = Matrix.CreateRotationY((float)-Heading) * Matrix.CreateTranslation(new Vector3(GridPosition.X, 0f, GridPosition.Y));
                    effect.View = properties.Camera.ViewMatrix;
                    effect.Projection = properties.Camera.ProjectionMatrix;

                    effect.EnableDefaultLighting();
                }

                modelMesh.Draw();
            }

            if(ShowStatus)
            {
                // Projects a point Size units above the ship so the bar sits over the model.
                Vector2 screenPosition = properties.Camera.Project(new Vector3(GridPosition.X, Size, GridPosition.Y));
                properties.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // Draws a 44×3 pixel background centred horizontally on that point, starting 2
                // pixels above it.
                properties.SpriteBatch.Draw(AssetManager.GetAsset<Texture2D>("UI/HUD/StatusBarBackground"),
                    new Rectangle((int)screenPosition.X - 44 / 2, (int)screenPosition.Y - 2, 44, 3), Color.White);
                // The fill width follows the hull fraction: 75 of 100 gives 33 pixels.
                properties.SpriteBatch.Draw(AssetManager.GetAsset<Texture2D>("UI/HUD/StatusBarValue"),
                    new Rectangle((int)screenPosition.X - 44 / 2, (int)screenPosition.Y - 2, (int)(44d * HullStrength / MaxHullStrength), 3), Color.White);
                properties.SpriteBatch.End();
            }
        }

        public Sphere SelectionBounds
        {
            get
            {
                // The pick sphere sits at ground level at the ship's grid position, with radius
                // Size.
                return new Sphere()
                {
                    Position = new Vector3(GridPosition.X, 0.0f, GridPosition.Y),
                    Radius = Size
                };
            }
        }

        public event EventHandler<EventArgs> MouseEnter;

        public event EventHandler<EventArgs> MouseLeave;

        public event EventHandler<EventArgs> LeftClick;

        public event EventHandler<EventArgs> MiddleClick;

        public event EventHandler<EventArgs> RightClick;

        public void OnRightClick()
        {
            Console.WriteLine("Ship " + Name + " has received a right click.");

            if (RightClick != null)
            {
                RightClick(this, EventArgs.Empty);
            }
        }

        public void OnMiddleClick()
        {
            Console.WriteLine("Ship " + Name + " has received a middle click.");

            if (MiddleClick != null)
            {
                MiddleClick(this, EventArgs.Empty);
            }
        }

        public void OnLeftClick()
        {
            Console.WriteLine("Ship " + Name + " has received a left click.");

            if (LeftClick != null)
            {
                LeftClick(this, EventArgs.Empty);
            }
        }

        public void OnMouseLeave()
        {
            Console.WriteLine("Ship " + Name + " has had the mouse leave it.");

            if (MouseLeave != null)
            {
                MouseLeave(this, EventArgs.Empty);
            }
        }

        public void OnMouseEnter()
        {
            Console.WriteLine("Ship " + Name + " has had the mouse enter it.");

            if (MouseEnter != null)
            {
                MouseEnter(this, EventArgs.Empty);
            }
        }

        public Ship Target { get; set; }

        public Team Team
        {
            get { return team; }
            set 
            {
                // Skipping a same-team assignment avoids adding the ship to Ships twice. Otherwise
                // the ship leaves its old team's list before joining the new one, and null leaves
                // it on no team.
                if (team == value)
                    return;

                if (team != null)
                    team.Ships.Remove(this);

                team = value;

                if (team != null)
                    team.Ships.Add(this);
            }
        }
    }
}
