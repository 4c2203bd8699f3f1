/*
 * Base for scene objects. Subclasses supply per-frame Update and Draw. Every object starts alive
 * with a world position until something sets IsAlive to false, after which Battle.Update removes
 * it.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia
{
    public abstract class GameObject
    {   
        private bool isAlive;

        public abstract void Update(UpdateProperties updateProperties);
        public abstract void Draw(DrawProperties drawProperties);

        public bool IsAlive
        {
            get { return isAlive; }
            set { isAlive = value; }
        }

        private Vector3 position;

        /// <summary>
        /// Position in world space.
        /// </summary>
        public virtual Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }
        public GameObject()
        {
            IsAlive = true;
        }
    }
}
