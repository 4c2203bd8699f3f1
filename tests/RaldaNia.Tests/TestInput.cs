using System;
using System.IO;
using System.Reflection;
using Eldedex.RaldaNia.Input;
using Eldedex.RaldaNia.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Eldedex.RaldaNia.Tests
{
    /// <summary>Constructed input and update values, as the input managers would pass them.</summary>
    internal static class TestInput
    {
        public static MouseState Mouse(Vector2 position, int wheel = 0, ButtonState middle = ButtonState.Released, ButtonState right = ButtonState.Released)
        {
            return new MouseState((int)position.X, (int)position.Y, wheel, ButtonState.Released, middle, right, ButtonState.Released, ButtonState.Released);
        }

        public static MouseEventArgs MouseAt(Vector2 position, ButtonState right = ButtonState.Released)
        {
            return new MouseEventArgs(Mouse(position), Mouse(position, right: right));
        }

        public static MouseEventArgs MiddleDrag(int dx, int dy)
        {
            return new MouseEventArgs(Mouse(new Vector2(100, 100), middle: ButtonState.Pressed),
                Mouse(new Vector2(100 + dx, 100 + dy), middle: ButtonState.Pressed));
        }

        public static MouseWheelEventArgs Wheel(int delta)
        {
            return new MouseWheelEventArgs(Mouse(Vector2.Zero), Mouse(Vector2.Zero, delta));
        }

        public static KeyboardEventArgs Key(Keys key)
        {
            return new KeyboardEventArgs(key, new KeyboardState(), new KeyboardState(key));
        }

        /// <summary>One 1/60 s update, as the game's fixed time step gives.</summary>
        public static UpdateProperties Update(Battle battle = null)
        {
            return new UpdateProperties
            {
                GameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)),
                GameObjects = battle?.GameObjects,
                SelectableGameObjects = battle?.SelectableGameObjects
            };
        }

        /// <summary>Picks at the screen point where the camera shows a world position.</summary>
        public static void Hover(PickingEngine picking, Battle battle, BattleScreen screen, Vector3 position)
        {
            var properties = Update(battle);
            properties.MouseRay = screen.Camera.Unproject(screen.Camera.Project(position));
            picking.Update(properties);
        }

        /// <summary>A private field, such as the battle controller the game joined.</summary>
        public static T Private<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs an action and returns what it wrote to the console.</summary>
        public static string Console(Action action)
        {
            TextWriter saved = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            try { action(); }
            finally { System.Console.SetOut(saved); }
            return output.ToString();
        }
    }
}
