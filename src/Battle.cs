/*
 * Holds a battle scene: its teams and a list of game objects that it updates each frame and prunes
 * once they stop being alive. Ships join through AddGameObject, which links them back to the
 * battle and raises ObjectAdded. Dead objects are removed only after every object has been updated
 * that frame, and each removal is reported through ObjectRemoved. CreateDefault builds a sample
 * scene whose ship model comes from AssetManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia
{
    /// <summary>
    /// Represents a active battle between any number of ships.  Stores the state of the scene.
    /// </summary>
    public class Battle
    {
        #region Events

        /// <summary>
        /// ObjectAdded is raised only through AddGameObject. Adding directly to GameObjects raises
        /// no event; the removal loop in Update raises ObjectRemoved.
        /// </summary>
        public event EventHandler<GameObjectEventArgs> ObjectAdded;
        public event EventHandler<GameObjectEventArgs> ObjectRemoved;

        /// <summary>
        /// Both raisers skip the call when no handler is attached; the sender is always this
        /// battle.
        /// </summary>
        private void OnObjectAdded(GameObject addedObject)
        {
            if (ObjectAdded != null)
            {
                ObjectAdded(this, new GameObjectEventArgs(addedObject));
            }
        }

        private void OnObjectRemoved(GameObject removedObject)
        {
            if (ObjectRemoved != null)
            {
                ObjectRemoved(this, new GameObjectEventArgs(removedObject));
            }
        }
        #endregion

        private List<Teams.Team> teams;
        public List<Teams.Team> Teams
        {
            get { return teams; }
            set { teams = value; }
        }

        private List<GameObject> gameObjects;
        public List<GameObject> GameObjects
        {
            get { return gameObjects; }
            set { gameObjects = value; }
        }

        /// <summary>
        /// Builds a new list on every read, holding only the Pickable objects in GameObjects order,
        /// so changes to the returned list do not touch GameObjects.
        /// </summary>
        public List<Pickable> SelectableGameObjects
        {
            get
            {
                return GameObjects
                    .Cast<GameObject>()
                    .Where(gameObject => gameObject is Pickable)                    
                    .Select(gameObject => (Pickable)gameObject)
                    .ToList();
            }
        }

        public Battle()
        {
            GameObjects = new List<GameObject>();
            Teams = new List<Teams.Team>();
        }
        
        /// <summary>
        /// Builds a sample battle with two teams and three ships; Challenger is on the second team.
        /// </summary>
        public static Battle CreateDefault()
        {
            var battle = new Battle();

            var goodGuys = new Teams.Team("The Good Guys", Color.Blue);
            var badGuys = new Teams.Team("The Bad Guys", Color.Red);

            battle.Teams.Add(goodGuys);
            battle.Teams.Add(badGuys);

            // Needs AssetManager.ContentManager to be set already; the cache hands the same Model
            // instance to all three ships.
            var shipModel = AssetManager.GetAsset<Model>("Models/Frigate");

            var ship = new Ship()
                           {
                               Name = "Thunder",
                               Team = goodGuys,
                               Model = shipModel,                
                               HullStrength = 100,
                               MaxHullStrength = 100,
                               DamagePerSecond = .24f,
                               GridPosition = new Vector2(15, 5),
                               Mass = 5.0,
                               Thrust = 50,
                               Maneuverability = .1,
                               Controller = new Controllers.BrainlessController()
                           };
            battle.AddGameObject(ship);


            var challenger = new Ship()
                                {
                                    Name = "Challenger",
                                    Team = badGuys,
                                    Model = shipModel,                    
                                    HullStrength = 100,
                                    MaxHullStrength = 100,
                                    DamagePerSecond = .24f,
                                    GridPosition = new Vector2(-45, 5),
                                    Mass = 5.0,
                                    Thrust = 50,
                                    Maneuverability = .1,
                                    Controller = new Controllers.BrainlessController()
                    };
            battle.AddGameObject(challenger);


            var mastiff = new Ship
                                {
                                    Name = "Mastiff",
                                    Team = goodGuys,
                                    
                                    Model = shipModel,
                                    HullStrength = 100,
                                    MaxHullStrength = 100,
                                    DamagePerSecond = 0f,
                                    GridPosition = new Vector2(0, 0),
                                    Mass = 5.0,
                                    Thrust = 50,
                                    Maneuverability = .10,
                                    Controller = new Controllers.BrainlessController()
                                };
            battle.AddGameObject(mastiff);
            return battle;
        }

        public void AddGameObject(Ship ship)
        {
            // The battle is assigned before the ship is listed and announced, so ObjectAdded
            // handlers already see the ship attached to this battle.
            ship.Battle = this;
            GameObjects.Add(ship);
            OnObjectAdded(ship);

        }

        public void Update(UpdateProperties properties)
        {
            // Count is read on every pass, so objects added during an update are also updated in
            // this same frame.
            for (int i = 0; i < GameObjects.Count; i++)
            {
                GameObjects[i].Update(properties);
            }

            // Removal is a separate second pass so that every object gets its update before any
            // dead one leaves the list.
            for (int i = 0; i < GameObjects.Count; i++)
            {
                if (GameObjects[i].IsAlive == false)
                {
                    // ObjectRemoved fires only after the object is already out of the list.
                    var removedObject = GameObjects[i];
                    GameObjects.RemoveAt(i);
                    OnObjectRemoved(removedObject);
                    // RemoveAt shifts the next object into index i, and stepping back keeps it
                    // from being skipped. Example: with dead objects at 2 and 3, removing index 2
                    // moves the second one into 2, and i-- makes the loop check index 2 again.
                    i--;
                }
            }
        }

        public void Draw(DrawProperties properties)
        {
        }
    }
}
