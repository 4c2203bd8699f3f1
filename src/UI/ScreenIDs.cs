/*
 * Holds fixed integer identifiers for the four screens, numbered 0 to 3, as static readonly fields
 * that need no instance.
 */
namespace Eldedex.RaldaNia.UI
{
    public class ScreenIDs
    {
        public ScreenIDs ()
        {
        }

        public static readonly int MenuScreen            = 0;
        public static readonly int ShipyardScreen        = 1;
        public static readonly int BattleScreen          = 2;
        public static readonly int TransformationsScreen = 3;
    }
}
