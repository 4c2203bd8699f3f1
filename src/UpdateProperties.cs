/*
 * Bundles the per-frame data that Update methods receive: game time, camera, mouse ray, and lists
 * of game objects and pickable objects. Every member is a settable property with no default, so
 * the lists and GameTime stay null until set.
 */
namespace Eldedex.RaldaNia
{
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;

    using Eldedex.RaldaNia.CameraSystem;
    using Eldedex.RaldaNia.Geometry;

    /// <summary>
    /// Provides all for the objects you might want for updating
    /// </summary>
    public class UpdateProperties
    {
        public List<Pickable> SelectableGameObjects
        {
            get;
            set;
        }

        public List<GameObject> GameObjects
        {
            get;
            set;
        }

        public GameTime GameTime
        {
            get;
            set;
        }

        public Camera Camera
        {
            get;
            set;
        }

        public Geometry.Ray MouseRay
        {
            get;
            set;
        }
    }
}
