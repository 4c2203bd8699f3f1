/*
 * Names the three axes, X, Y and Z, used for mirroring.
 */
namespace Eldedex.RaldaNia
{
    public enum MirrorAxis
    {
        X, Y, Z
    }
}
