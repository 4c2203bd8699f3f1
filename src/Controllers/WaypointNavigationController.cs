/*
 * Steers a ship along a queue of grid points, one call to Update per tick. The first point is
 * dropped once the ship is within its Size of it. With no points left the ship stops; otherwise it
 * moves at Thrust/Mass and turns its heading (radians, read through Cos and Sin) toward the next
 * point.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Controllers {
    public class WaypointNavigationController : Controller {
        private List<Vector2> waypoints;

        public List<Vector2> Waypoints {
			get { return waypoints; }
			set { waypoints = value; }
		}
        public void Update(Ship ship, GameTime gameTime) {
            if (Waypoints.Count == 0) {
                ship.Speed = 0.0;
                return;
            }
            // Only one point is dropped per call, so a point that is already in reach is dropped
            // on a later call.
            if ((Waypoints[0] - ship.GridPosition).Length() < ship.Size) {
                Waypoints.RemoveAt(0);
                if (Waypoints.Count == 0) {
                    ship.Speed = 0.0;
                    return;
                }
            }

            ship.Speed = ship.Thrust / ship.Mass;

            Vector2 targetVector = Waypoints[0] - ship.GridPosition;

            // This caps the turn per call, so heavier ships turn more slowly.
            double maxTurningRate = ship.Maneuverability / ship.Mass;
            Vector2 gridHeading = new Vector2((float)Math.Cos(ship.Heading), (float)Math.Sin(ship.Heading));

            double angle = gridHeading.SignedAngleBetween(targetVector);

            // The turn is clamped to the cap in either direction: with Maneuverability 2 and Mass
            // 10 the cap is 0.2, so an angle of 0.5 adds 0.2 and an angle of -0.1 adds -0.1.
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
