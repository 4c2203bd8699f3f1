/*
 * Implements the Move action. Initiating it on a selection gives every object a new destination
 * navigation controller. It also supplies the move cursor, the icon texture and the display name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Controllers;
using Eldedex.RaldaNia.UI;

namespace Eldedex.RaldaNia.Actions
{
    class MoveAction : Action
    {
        public void Initiate(List<GameObject> appliesTo, Ray selectionRay)
        {
            // The foreach casts each GameObject to Ship, so any non-Ship entry throws
            // InvalidCastException.
            foreach(Ship ship in appliesTo)
            {
                ship.Controller = new DestinationNavigationController();
            }
        }

        public Texture2D Icon
        {
            get { return AssetManager.GetAsset<Texture2D>("UI/Cursors/Move"); }
        }

        public Cursor Cursor
        {
            get { return Cursor.GetDefaultCursor(CursorType.Move); }
        }

        public string UIName
        {
            get { return "Move"; }
        }
    }
}
