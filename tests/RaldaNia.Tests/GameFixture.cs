using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using RaldaNia;
using Xunit;

namespace Eldedex.RaldaNia.Tests
{
    /// <summary>
    /// Starts the real game once, on a thread of its own that owns the graphics device; tests hand
    /// their work to that thread with Run. Needs a display (xvfb-run).
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;

        public RaldaNiaGame Game { get; private set; }

        /// <summary>Who heard mouse moves once the game had started on its first screen.</summary>
        public Delegate MouseMovedAtStart { get; private set; }

        public GameFixture()
        {
            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Run(() =>
            {
                Game = new RaldaNiaGame();
                Game.RunOneFrame();
                MouseMovedAtStart = TestInput.Private<Delegate>(TestInput.Private<Input.MouseInputManager>(Game, "mouseInputManager"), "MouseMoved");
                // The real pointer rests in the window's corner, away from what the tests look at.
                Microsoft.Xna.Framework.Input.Mouse.SetPosition(1279, 767);
                Game.RunOneFrame();
            });
        }

        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Runs the real game loop for a number of frames; call it inside Run.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Draws the game once more, as its loop does, and reads the frame before it is presented
        /// (after a swap the back buffer holds an older frame). Call it inside Run.
        /// </summary>
        public Color[] Snapshot()
        {
            typeof(RaldaNiaGame).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { new GameTime() });
            var pixels = new Color[1280 * 768];
            Game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels;
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
