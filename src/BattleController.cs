/*
 * Turns player input during a battle into ship selection, targeting, movement orders, cursor
 * changes and camera control. The constructor hooks each ship's click and hover events by team,
 * both for ships added later through ObjectAdded and for those already in the battle. Hover
 * handlers set BattleScreen.Cursor, while clicks and the mouse and key handlers read or change
 * BattleScreen.SelectedGameObjects and BattleScreen.Camera, which all handlers share. The public
 * and internal handlers are not subscribed in this class, so they run only when whatever raises
 * input events calls them.
 */
using Eldedex.RaldaNia.Controllers;
using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Input;
using Eldedex.RaldaNia.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace Eldedex.RaldaNia
{
    public class BattleController
    {
        public Battle Battle
        {
            get;
            set;
        }

        public BattleScreen BattleScreen
        {
            get;
            set;
        }

        public BattleController ( Battle battle, BattleScreen battleScreen )
        {
            this.Battle       = battle;
            this.BattleScreen = battleScreen;

            // Subscribing before the loop means ships added later are caught as well as the
            // current ones; the loop calls the handler directly with a null sender, which the
            // handler does not use.
            battle.ObjectAdded += Battle_ObjectAdded;

            foreach ( GameObject gameObject in battle.GameObjects )
            {
                Battle_ObjectAdded ( null, new GameObjectEventArgs ( gameObject ) );
            }
        }

        /// <summary>
        /// Every added object is cast to Ship; ships of the first team are friendly, all others
        /// enemies. A non-ship object makes the cast throw.
        /// </summary>
        private void Battle_ObjectAdded ( object sender, GameObjectEventArgs args )
        {
            if ( ( (Ship)args.GameObject ).Team == Battle.Teams[0] )
            {
                ( (Ship)args.GameObject ).LeftClick += FriendlyClicked;
                ( (Ship)args.GameObject ).MouseEnter += FriendlyMouseEnter;
                ( (Ship)args.GameObject ).MouseLeave += FriendlyMouseLeave;
            }
            else
            {
                ( (Ship)args.GameObject ).LeftClick += EnemyClicked;
                ( (Ship)args.GameObject ).MouseEnter += EnemyMouseEnter;
                ( (Ship)args.GameObject ).MouseLeave += EnemyMouseLeave;
            }
        }

        private void FriendlyMouseEnter ( object sender, EventArgs args )
        {
            BattleScreen.Cursor = Cursor.GetDefaultCursor ( CursorType.Select );
        }

        private void FriendlyMouseLeave ( object sender, EventArgs args )
        {
            // With a selection, leaving a friendly ship shows the Move cursor, matching the right
            // click that orders movement; with nothing selected it goes back to Select.
            if ( BattleScreen.SelectedGameObjects.Count == 0 ) 
            {
                BattleScreen.Cursor = Cursor.GetDefaultCursor ( CursorType.Select );
            }

            else
            {
                BattleScreen.Cursor = Cursor.GetDefaultCursor ( CursorType.Move );
            }
        }

        private void EnemyMouseEnter ( object sender, EventArgs args )
        {
            BattleScreen.Cursor = Cursor.GetDefaultCursor ( CursorType.Attack );
        }

        private void EnemyMouseLeave ( object sender, EventArgs args )
        {
            BattleScreen.Cursor = Cursor.GetDefaultCursor ( CursorType.Select );
        }

        private void EnemyClicked ( object sender, EventArgs args )
        {
            // Every selected ship targets the clicked enemy, and the enemy's Target is overwritten
            // on each pass, so it ends on the last selected ship: selection [A, B] leaves the
            // enemy targeting B. Each selected object is cast to Ship.
            foreach ( Ship selectedShip in BattleScreen.SelectedGameObjects )
            {
                selectedShip.Target = (Ship)sender;
                ( (Ship)sender ).Target = selectedShip;
            }
        }

        private void FriendlyClicked ( object sender, EventArgs args )
        {
            Ship ship = (Ship)sender;

            // Clearing first makes a click replace the selection, so it then holds only the
            // clicked ship.
            BattleScreen.SelectedGameObjects.Clear ();
            BattleScreen.SelectedGameObjects.Add ( ship );
        }

        public void LeftButtonClicked ( object sender, MouseEventArgs args )
        {
            if ( !BattleScreen.Active ) 
            {
                return;
            }

            BattleScreen.SelectedGameObjects.Clear ();

            BattleScreen.Cursor = Cursor.GetDefaultCursor ( CursorType.Select );
        }

        public void RightButtonClicked ( object sender, MouseEventArgs args )
        {
            if ( BattleScreen.SelectedGameObjects.Count > 0 )
            {
                Geometry.Ray clickRay = BattleScreen.Camera.Unproject ( new Vector2 ( args.CurrentState.X, args.CurrentState.Y ) );
                PerformMovementClick ( clickRay );
            }
        }

        private void PerformMovementClick ( Geometry.Ray clickRay ) 
        {
            // A ray with no vertical component never meets the plane Y = 0, and the division below
            // would be by zero.
            if ( clickRay.Direction.Y == 0 ) 
            {
                return;
            }

            // z is the ray parameter at which Origin.Y + z * Direction.Y is 0; for origin (0, 10,
            // 0) and direction (0.6, -0.8, 0), z = 12.5, giving navX = 7.5 and navY = 0. World Z
            // becomes the destination's second coordinate.
            double z = -clickRay.Origin.Y / clickRay.Direction.Y;

            double navX = clickRay.Origin.X + z * clickRay.Direction.X;
            double navY = clickRay.Origin.Z + z * clickRay.Direction.Z;

            Vector2 dest = new Vector2 ( (float)navX, (float)navY );

            foreach ( Ship ship in BattleScreen.SelectedGameObjects ) 
            {
                // Each selected ship gets its own new controller, replacing any it had, all aimed
                // at the same point.
                ship.Controller = new DestinationNavigationController
                {
                    Destination = dest
                };
            }
        }

        internal void MouseWheelChanged( object sender, MouseWheelEventArgs args )
        {
            // Delta / 120 counts wheel notches, and each notch scales Distance by 1.05 to the
            // minus notch count, so Delta 120 multiplies it by about 0.952 and Delta -240 by
            // 1.1025.
            BattleScreen.Camera.Distance *= (float)Math.Pow ( 1.05, -args.Delta / 120f );
        }

        internal void MouseDragged ( object sender, MouseEventArgs args )
        {
            // Only a middle-button drag turns the camera: horizontal movement changes Theta and
            // vertical movement changes Phi, by 0.01 per pixel.
            if ( args.CurrentState.MiddleButton == ButtonState.Pressed ) 
            {
                BattleScreen.Camera.Theta += ( args.CurrentState.X - args.PreviousState.X ) * 0.01f;
                BattleScreen.Camera.Phi   += ( args.CurrentState.Y - args.PreviousState.Y ) * 0.01f;
            }
        }

        internal void KeyPressed ( object sender, KeyboardEventArgs args )
        {
            if ( args.Key == Keys.Left ) 
            {
                var target     = BattleScreen.Camera.TargetObject;
                var targetSide = this.Battle.Teams[0];
                // A non-null TargetObject that is not a Ship makes this cast throw.
                var targetIdx  = targetSide.Ships.IndexOf ( (Ship)target );

                // If the camera follows no ship of that team, Left starts from the last one.
                if ( targetIdx != -1 ) 
                {
                    // Stepping back wraps around: with three ships, index 0 moves to 2.
                    targetIdx--;
                    if ( targetIdx < 0 ) 
                    {
                        targetIdx = targetSide.Ships.Count - 1;
                    }
                }
                else
                {
                    targetIdx = targetSide.Ships.Count - 1;
                }

                BattleScreen.Camera.TargetObject = this.Battle.Teams[0].Ships[targetIdx];
            }

            if ( args.Key == Keys.Right ) 
            {
                var target     = BattleScreen.Camera.TargetObject;
                var targetSide = this.Battle.Teams[0];
                var targetIdx  = targetSide.Ships.IndexOf ( (Ship)target );

                if ( targetIdx != -1 ) 
                {
                    // Stepping forward wraps the same way, from index 2 of three back to 0; a
                    // camera not on a ship of that team starts at the first one.
                    targetIdx++;

                    if ( targetIdx >= targetSide.Ships.Count ) 
                    {
                        targetIdx = 0;
                    }
                }
                else
                {
                    targetIdx = 0;
                }

                BattleScreen.Camera.TargetObject = this.Battle.Teams[0].Ships[targetIdx];
            }
        }
    }
}
