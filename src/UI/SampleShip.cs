/*
 * Holds the root part of a sample ship's part tree.
 */
namespace Eldedex.RaldaNia.UI
{
    public class SampleShip
    {
        SampleShipPart root;

        public SampleShipPart Root
        {
            get { return root; }
            set { root = value; }
        }
    }
}
