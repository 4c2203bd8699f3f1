/*
 * Steers a ship toward a grid destination, turning at most maneuverability over mass radians per
 * update and stopping once within the ship's size of it.
 */
using System;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Controllers
{
    public class DestinationNavigationController : Controller
    {
        private Vector2 destination;

        public Vector2 Destination
        {
            get { return destination; }
            set { destination = value; }
        }


        public void Update(Ship ship, GameTime gameTime)
        {
            var goal = Destination - ship.GridPosition;
            // Inside this radius the ship halts and keeps its current heading.
            if (goal.Length() < ship.Size)
            {
                ship.Speed = 0;
                return;
            }
            ship.Speed = ship.Thrust / ship.Mass;

            var goalVector = Destination - ship.GridPosition;
            var rotationRate = ship.Maneuverability / ship.Mass;
            // Heading is treated as an angle in radians measured from the x axis.
            var heading = new Vector2(
                (float)Math.Cos(ship.Heading),
                (float)Math.Sin(ship.Heading)
                );
            var angle = heading.SignedAngleBetween(goalVector);

            // A turn smaller than the rate snaps straight onto the goal; a larger one is clamped
            // to the rate. Example: with a rate of 0.02, an angle of 0.5 adds 0.02 and an angle of
            // -0.01 adds -0.01.
            if (angle > 0)
            {
                if (angle < rotationRate)
                {
                    ship.Heading += angle;
                }
                else
                {
                    ship.Heading += rotationRate;
                }
            }
            else if (angle < 0)
            {
                if (Math.Abs(angle) < rotationRate)
                {
                    ship.Heading += angle;
                }
                else
                {
                    ship.Heading -= rotationRate;
                }
            }
        }
    }
}
