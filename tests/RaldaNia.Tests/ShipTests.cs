/*
 * Tests ship controllers, ship movement and combat, battle updates, teams and MoveAction on
 * objects built directly, with no running game. Each step is one call given a fixed 1/60 s
 * GameTime or the TestInput Update helper. ControllerTests checks the Speed and Heading a
 * controller sets in one frame. ShipTests checks Ship.Update, how Battle.Update orders its
 * removals, team membership and how MoveAction gives out controllers.
 */
using System;
using System.Collections.Generic;
using Eldedex.RaldaNia.Actions;
using Eldedex.RaldaNia.Controllers;
using Eldedex.RaldaNia.Teams;
using Microsoft.Xna.Framework;
using Xunit;
using static Eldedex.RaldaNia.Tests.TestInput;

namespace Eldedex.RaldaNia.Tests
{
    public class ControllerTests
    {
        /// <summary>
        /// Only the elapsed time of one 60 fps frame is set. The total time stays at zero.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        private static Ship NewShip()
        {
            // Thrust / Mass = 10 is the speed every moving controller below sets. Maneuverability
            // / Mass = 0.02 matches the most heading changes in one update below.
            return new Ship { Mass = 5, Thrust = 50, Maneuverability = 0.1, Size = 1 };
        }

        [Fact]
        public void BrainlessControllerFliesAtThrustOverMassAndKeepsTurning()
        {
            Ship ship = NewShip();

            // Two updates leave Speed at 10 rather than adding to it, while Heading gains 0.02
            // each time, reaching 0.04.
            new BrainlessController().Update(ship, Frame);
            new BrainlessController().Update(ship, Frame);

            Assert.Equal(10, ship.Speed);
            Assert.Equal(0.04, ship.Heading, 10);
        }

        [Fact]
        public void DestinationNavigationTurnsByAtMostItsRateAndStopsWithinSize()
        {
            Ship ship = NewShip();
            // Heading 0 points along +X. The goal (0, 10) lies at +π/2, so the turn is positive
            // and capped at 0.02.
            var left = new DestinationNavigationController { Destination = new Vector2(0, 10) };
            left.Update(ship, Frame);
            Assert.Equal(10, ship.Speed);
            Assert.Equal(0.02, ship.Heading, 6);

            ship.Heading = 0;
            new DestinationNavigationController { Destination = new Vector2(0, -10) }.Update(ship, Frame);
            Assert.Equal(-0.02, ship.Heading, 6);

            // A goal within the turn rate is faced exactly.
            ship.Heading = 0;
            // Atan2(0.1, 10) is about 0.01, below the 0.02 cap, so the heading lands on it
            // exactly.
            new DestinationNavigationController { Destination = new Vector2(10, 0.1f) }.Update(ship, Frame);
            Assert.Equal(Math.Atan2(0.1, 10), ship.Heading, 4);

            // A goal straight behind, whose directions' dot product rounds past -1, is still turned to.
            ship.Heading = Math.PI / 4;
            // From heading π/4 the goal at (-10, -10) is exactly opposite. The ship still turns,
            // by the full +0.02.
            new DestinationNavigationController { Destination = new Vector2(-10, -10) }.Update(ship, Frame);
            Assert.Equal(Math.PI / 4 + 0.02, ship.Heading, 6);

            // The ship is now 0.5 from the goal, inside Size 1, so the same controller sets Speed
            // to 0.
            ship.GridPosition = new Vector2(0, 9.5f);
            left.Update(ship, Frame);
            Assert.Equal(0, ship.Speed);
        }

        [Fact]
        public void WaypointNavigationDropsAReachedWaypointAndStopsAfterTheLast()
        {
            Ship ship = NewShip();
            // The first waypoint is 0.5 away, within Size. It is dropped in the same update, and
            // the ship already steers toward (0, 10).
            var controller = new WaypointNavigationController { Waypoints = new List<Vector2> { new Vector2(0.5f, 0), new Vector2(0, 10) } };

            controller.Update(ship, Frame);
            Assert.Equal(new[] { new Vector2(0, 10) }, controller.Waypoints);
            Assert.Equal(10, ship.Speed);
            Assert.Equal(0.02, ship.Heading, 6);

            // Once within Size of the last waypoint, the list empties and the ship stops.
            ship.GridPosition = new Vector2(0, 9.5f);
            controller.Update(ship, Frame);
            Assert.Empty(controller.Waypoints);
            Assert.Equal(0, ship.Speed);
        }
    }

    public class ShipTests
    {
        [Fact]
        public void ShipMovesBySpeedPerSecondAlongItsHeading()
        {
            var ship = new Ship { Speed = 10, Heading = Math.PI / 2, AngularVelocity = 0.5 };
            var properties = Update();
            // In this 0.5 s frame, Speed 10 moves the ship 5 units, but Heading gains the full
            // AngularVelocity of 0.5 instead of 0.25.
            properties.GameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5));

            ship.Update(properties);

            // The turn is applied before the move.
            Assert.Equal(Math.PI / 2 + 0.5, ship.Heading, 10);
            Assert.Equal(5 * (float)Math.Cos(Math.PI / 2 + 0.5), ship.GridPosition.X, 4);
            Assert.Equal(5 * (float)Math.Sin(Math.PI / 2 + 0.5), ship.GridPosition.Y, 4);
            // Position copies GridPosition onto the XZ plane with Y = 0.
            Assert.Equal(new Vector3(ship.GridPosition.X, 0, ship.GridPosition.Y), ship.Position);
        }

        [Fact]
        public void ShipDamagesItsTargetOnlyWithinFiftyUnits()
        {
            var battle = new Battle();
            // The target sits 49 units away, just inside the 50-unit range.
            var target = new Ship { HullStrength = 100, MaxHullStrength = 100, GridPosition = new Vector2(49, 0) };
            var ship = new Ship { DamagePerSecond = 60, Target = target };
            battle.AddGameObject(ship);

            // 60 damage per second over a 1/60 s frame takes 1 hull: 100 becomes 99.
            ship.Update(Update(battle));
            Assert.Equal(99, target.HullStrength, 4);

            // At 51 units the shot does no damage, so the hull stays at 99.
            target.GridPosition = new Vector2(51, 0);
            ship.Update(Update(battle));
            Assert.Equal(99, target.HullStrength, 4);
        }

        [Fact]
        public void HullClampsAtZeroAndADeadShipNeitherMovesNorFires()
        {
            var target = new Ship { HullStrength = 10 };
            // 6000 per second over one frame is 100 damage. That takes the 10-point hull to 0, not
            // -90.
            var ship = new Ship { DamagePerSecond = 6000, Target = target, Speed = 10, Battle = new Battle() };

            ship.Update(Update());
            Assert.Equal(0, target.HullStrength);
            Assert.False(target.IsAlive);

            // The next update clears a Target that is no longer alive.
            ship.Update(Update());
            Assert.Null(ship.Target);

            // A negative hull counts as dead. The ship neither moves despite Speed 10 nor damages
            // its new target.
            ship.HullStrength = -5;
            Vector2 position = ship.GridPosition;
            ship.Target = new Ship { HullStrength = 10 };
            ship.Update(Update());
            Assert.Equal(position, ship.GridPosition);
            Assert.Equal(10, ship.Target.HullStrength);
        }

        [Fact]
        public void BattleUpdateRemovesEveryDeadObjectAfterUpdatingAll()
        {
            var battle = new Battle();
            var alive = new Ship { Speed = 60 };
            // Dead ships sit at the front, next to each other and at the end, so removal has to
            // handle runs and a tail.
            var ships = new[] { new Ship { IsAlive = false }, new Ship { IsAlive = false }, alive, new Ship { IsAlive = false } };
            foreach (Ship ship in ships)
                battle.AddGameObject(ship);
            var added = new List<GameObject>();
            // The handler is subscribed after the first four ships are added, so only late is
            // recorded.
            battle.ObjectAdded += (sender, args) => added.Add(args.GameObject);
            var late = new Ship();
            battle.AddGameObject(late);

            battle.Update(Update(battle));

            // Speed 60 for one frame moves alive 1 unit. The dead ships are gone, late survives,
            // and adding late set its Battle.
            Assert.Equal(new GameObject[] { alive, late }, battle.GameObjects);
            Assert.Equal(1, alive.GridPosition.X, 4);
            Assert.Equal(new GameObject[] { late }, added);
            Assert.Same(battle, late.Battle);
        }

        [Fact]
        public void ATeamListHoldsAShipOnlyWhileItIsOnThatTeam()
        {
            var red = new Team("Red", Color.Red);
            var blue = new Team("Blue", Color.Blue);
            var ship = new Ship { Team = red };

            // Setting the same team twice leaves one entry, and moving to a new team leaves the
            // old list.
            ship.Team = blue;
            ship.Team = blue;
            Assert.Empty(red.Ships);
            Assert.Equal(new[] { ship }, blue.Ships);

            ship.Team = null;
            Assert.Empty(blue.Ships);
        }

        [Fact]
        public void MoveActionGivesEachShipItsOwnNavigationController()
        {
            var first = new Ship { Controller = new BrainlessController() };
            var second = new Ship();

            // Initiate replaces an existing controller too. Each ship gets its own new
            // DestinationNavigationController.
            new MoveAction().Initiate(new List<GameObject> { first, second }, null);

            Assert.IsType<DestinationNavigationController>(first.Controller);
            Assert.IsType<DestinationNavigationController>(second.Controller);
            Assert.NotSame(first.Controller, second.Controller);
            // A Bullet in the list throws InvalidCastException, so every object given to
            // MoveAction must be a Ship.
            Assert.Throws<InvalidCastException>(() => new MoveAction().Initiate(new List<GameObject> { new Bullet() }, null));
        }
    }
}
