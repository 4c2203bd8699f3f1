/*
 * Two boundary styles: faded or solid.
 */
namespace Eldedex.RaldaNia.Geometry
{
    public enum BoundaryType
    {
        Faded,
        Solid
    }
}
