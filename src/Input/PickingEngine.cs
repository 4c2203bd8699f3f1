using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Geometry.Intersections;

namespace Eldedex.RaldaNia.Input
{
    /// <summary>
    /// Responsible for detecting when a <see cref="Pickable"/> object is clicked.
    /// </summary>
    public class PickingEngine
    {
        #region Fields
        /// <summary>
        /// The object the mouse ray hit most recently. It stays set between frames, so a click is
        /// routed to it until the next Update replaces it.
        /// </summary>
        private Pickable lastOver;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PickingEngine"/> class.
        /// </summary>
        public PickingEngine()
        {

        }
        #endregion

        /// <summary>
        /// Handles the left button click event.
        /// </summary>
        /// <returns>A value indicating whether or not a hit occurred.</returns>
        public bool HandleLeftButtonClick()
        {
            if (this.lastOver != null)
            {
                this.lastOver.OnLeftClick();
            }

            // True means the click was consumed, and MouseInputManager then suppresses its own
            // click events for this button.
            return this.lastOver != null;
        }

        /// <summary>
        /// Handles the middle button click event.
        /// </summary>
        /// <returns>A value indicating whether or not a hit occurred.</returns>
        public bool HandleMiddleButtonClick()
        {
            if (this.lastOver != null)
            {
                this.lastOver.OnMiddleClick();
            }

            return this.lastOver != null;
        }

        /// <summary>
        /// Handles the right button click event.
        /// </summary>
        /// <returns>A value indicating whether or not a hit occurred.</returns>
        public bool HandleRightButtonClick()
        {
            if (this.lastOver != null)
            {
                this.lastOver.OnRightClick();
            }

            return this.lastOver != null;
        }

        /// <summary>
        /// Updates this instance of <see cref="PickingEngine"/> to run routines.
        /// </summary>
        /// <param name="properties">Properties of content to be used while updating.</param>
        public void Update(UpdateProperties properties)
        {
            Ray ray = properties.MouseRay;
            // Hits are tested against each object's bounding sphere, not its mesh, so clicks near
            // the edges of a shape can still hit it.
            var intersector = new RaySphereIntersector();

            Pickable overObject = null;
            // The null check on overObject decides whether a hit is the first one, so the starting
            // value of closestDistance does not affect which object is chosen.
            float closestDistance = float.MaxValue;

            foreach (var pickable in properties.SelectableGameObjects)
            {
                var intersection = intersector.GetNearestIntersectionValue(ray, pickable.SelectionBounds);

                if (intersection == null)
                {
                    continue;
                }

                if (overObject == null)
                {
                    overObject = pickable;
                    closestDistance = intersection.Value;
                }

                else if (intersection.Value < closestDistance)
                {
                    overObject = pickable;
                    closestDistance = intersection.Value;
                }
            }

            // Leave fires on the old object before enter fires on the new one. Neither fires while
            // the hovered object stays the same, so each fires once per transition rather than
            // every frame.
            if (overObject != this.lastOver)
            {
                if (this.lastOver != null)
                {
                    this.lastOver.OnMouseLeave();
                }

                this.lastOver = overObject;

                if (this.lastOver != null)
                {
                    this.lastOver.OnMouseEnter();
                }
            }
        }
    }
}
