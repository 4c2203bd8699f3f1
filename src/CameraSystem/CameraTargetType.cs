/*
 * The two kinds of camera target: a position or an object.
 */
namespace Eldedex.RaldaNia.CameraSystem
{
    public enum CameraTargetType
    {
        Position,
        Object
    }
}
