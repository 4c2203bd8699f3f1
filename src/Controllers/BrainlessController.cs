/*
 * Sets a ship's speed to thrust over mass and turns its heading by a fixed step every update.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Controllers
{
    public class BrainlessController : Controller
    {
        public void Update(Ship ship, GameTime gameTime)
        {
            ship.Speed = ship.Thrust / ship.Mass;
            ship.Heading += ship.Maneuverability / ship.Mass;
        }
    }
}
