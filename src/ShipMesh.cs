/*
 * Holds a list of polygons; the constructor leaves Polygons null.
 */
using System.Collections.Generic;

using Eldedex.RaldaNia.Geometry;

namespace Eldedex.RaldaNia
{
    public class ShipMesh
    {
        public List<Polygon> Polygons { get; private set; }

        public ShipMesh()
        {

        }
    }
}
