/*
 * Declares the contract for an action started on a list of game objects with a selection ray,
 * which also exposes an icon, a cursor and a display name.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.UI;

namespace Eldedex.RaldaNia.Actions
{
    public interface Action
    {
        void Initiate(List<GameObject> appliesTo, Ray selectionRay);

        Texture2D Icon { get; }

        Cursor Cursor { get; }

        /// <summary>
        /// The name displayed on the UI.
        /// </summary>
        string UIName { get; }
    }
}
