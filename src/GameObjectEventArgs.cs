/*
 * Carries the game object that Battle reports through ObjectAdded and ObjectRemoved; it is fixed
 * at construction.
 */
using System;

namespace Eldedex.RaldaNia
{
    public class GameObjectEventArgs : EventArgs
    {
        private GameObject gameObject;

        public GameObject GameObject
        {
            get { return gameObject; }
            private set { gameObject = value; }
        }

        public GameObjectEventArgs(GameObject gameObject)
        {
            this.GameObject = gameObject;
        }
    }
}
