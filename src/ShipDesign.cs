/*
 * Keeps an ordered list of ship parts and draws a design by drawing each part in the order it was
 * added.
 */
using System.Collections.Generic;

namespace Eldedex.RaldaNia
{
    public class ShipDesign
    {
        public List<ShipPart> ShipParts { get; private set; }

        public ShipDesign()
        {
            ShipParts = new List<ShipPart>();
        }

        /// <summary>
        /// Duplicates are not checked, so a part added twice is drawn twice.
        /// </summary>
        public void AddShipPart(ShipPart part)
        {
            ShipParts.Add(part);
        }

        public void Draw(DrawProperties properties)
        {
            foreach (ShipPart part in ShipParts)
            {
                part.Draw(properties);
            }
        }
    }
}
