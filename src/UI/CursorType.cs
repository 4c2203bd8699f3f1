/*
 * Four cursor kinds: select, attack, move and defend.
 */
namespace Eldedex.RaldaNia.UI
{
    public enum CursorType
    {
        Select, Attack, Move, Defend
    }
}
