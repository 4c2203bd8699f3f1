/*
 * A contract for scene objects with mouse enter, leave and three click events, matching On
 * methods, and a SelectionBounds sphere.
 */
using System;
using Eldedex.RaldaNia.Geometry;

namespace Eldedex.RaldaNia
{
    public interface Pickable
    {
		event EventHandler<EventArgs> MouseEnter;
		event EventHandler<EventArgs> MouseLeave;
		event EventHandler<EventArgs> LeftClick;
		event EventHandler<EventArgs> MiddleClick;
		event EventHandler<EventArgs> RightClick;

        Sphere SelectionBounds { get; }

		void OnRightClick();
		void OnMiddleClick();
		void OnLeftClick();
		void OnMouseLeave();
		void OnMouseEnter();
    }
}
