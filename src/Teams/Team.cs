/*
 * Holds a team's name, colour, allied teams and ships. The constructor creates both lists empty,
 * so callers can add to them at once.
 */
namespace Eldedex.RaldaNia.Teams
{
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;

    public class Team
    {
        private string name;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private Color color;

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        /// <summary>
        /// Allies is a plain list of references with a public setter; nothing here makes the
        /// relation mutual.
        /// </summary>
        private List<Team> allies;

        public List<Team> Allies
        {
            get { return this.allies; }
            set { this.allies = value; }
        }
        

        public Team(string name, Color color)
        {
            this.Name = name;
            this.Color = color;
            this.Allies = new List<Team>();
            this.Ships = new List<Ship>();
        }

        private List<Ship> ships;

        public List<Ship> Ships
        {
            get { return this.ships; }
            // Only Team can replace the Ships list, but the list it returns can still be changed
            // from outside.
            private set { this.ships = value; }
        }
    }
}
