/*
 * A contract with one method that updates a given Ship using GameTime.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Controllers
{
	public interface Controller
	{
		void Update(Ship ship, GameTime gameTime);
	}
}
