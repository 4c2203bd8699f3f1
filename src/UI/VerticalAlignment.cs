/*
 * Vertical placement options: top, center or bottom.
 */
namespace Eldedex.RaldaNia.UI
{
    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
