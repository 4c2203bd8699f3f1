namespace Eldedex.RaldaNia.Geometry
{
    /// <summary>
    /// An object within 3D space.
    /// </summary>
    public class GeometricObject3D
    {
        public GeometricObject3D()
        {
            
        }
    }
}
