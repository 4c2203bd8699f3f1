/*
 * Horizontal placement options: left, center or right.
 */
namespace Eldedex.RaldaNia.UI
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }
}
