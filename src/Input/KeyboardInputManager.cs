/*
 * Turns per-frame keyboard snapshots into press, release and typed events. Each Update diffs the
 * current state against the one saved at the end of the previous Update and raises events for
 * changed keys; a newly pressed key also goes to the active screen first. The latest new key then
 * repeats as KeyTyped while held, after a long first delay and shorter later ones.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Eldedex.RaldaNia.UI;

namespace Eldedex.RaldaNia.Input
{
    public class KeyboardInputManager
    {
        private Keys lastKey;
        private float lastKeyTime;
        /// <summary>
        /// Seconds a key must be held, strictly exceeded, before its first repeat.
        /// </summary>
        private readonly float InitialRepeatTime = 0.75f;
        /// <summary>
        /// Seconds between later repeats once the first repeat has fired.
        /// </summary>
        private readonly float SubsequentRepeatTime = 0.1f;
        /// <summary>
        /// True from a new press until its first repeat; it picks which delay applies.
        /// </summary>
        private bool initial = false;

        internal KeyboardState PreviousKeyboardState { get; private set; }
        internal KeyboardState CurrentKeyboardState { get; private set; }

        internal event EventHandler<KeyboardEventArgs> KeyPressed;
        internal event EventHandler<KeyboardEventArgs> KeyReleased;
        internal event EventHandler<KeyboardEventArgs> KeyTyped;

        private void OnKeyPressed(Keys key)
        {
            if (KeyPressed != null)
            {
                KeyPressed(this, new KeyboardEventArgs(key, PreviousKeyboardState, CurrentKeyboardState));
            }
        }

        private void OnKeyReleased(Keys key)
        {
            if (KeyReleased != null)
            {
                KeyReleased(this, new KeyboardEventArgs(key, PreviousKeyboardState, CurrentKeyboardState));
            }
        }

        private void OnKeyTyped(Keys key)
        {
            if (KeyTyped != null)
            {
                KeyTyped(this, new KeyboardEventArgs(key, PreviousKeyboardState, CurrentKeyboardState));
            }
        }

        internal void Update(UpdateProperties properties)
        {
            GameTime gameTime = properties.GameTime;

            CurrentKeyboardState = Keyboard.GetState();
            Keys[] currentKeys = CurrentKeyboardState.GetPressedKeys();
            Keys[] previousKeys = PreviousKeyboardState.GetPressedKeys();

            // Fires event if key is released
            foreach (Keys key in previousKeys)
            {
                if (!currentKeys.Contains(key)) OnKeyReleased(key);
            }

            // Fires event if key is pressed
            foreach (Keys key in currentKeys)
            {
                // When several keys go down in one frame, each one fires its events, but lastKey
                // ends as the last of them in currentKeys, so only that key repeats.
                if(!previousKeys.Contains(key))
                {
                    // This is useful for textboxes because they can't find out about the keyboard event otherwise. It's a horrible way to do things, but
                    // IMO the alternative is harder to make work and less simple for the programmer.
                    ScreenManager.ActiveScreen.OnKeyPressed(new KeyboardEventArgs(key, PreviousKeyboardState, CurrentKeyboardState));

                    OnKeyPressed(key);
                    OnKeyTyped(key);
                    lastKey = key;
                    lastKeyTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    initial = true;
                }
            }

            // Simulates the repeating keys you see when holding down a key
            if (CurrentKeyboardState.IsKeyDown(lastKey))
            {
                // Example: a press at 2.0 s repeats on the first frame after 2.75 s, then on each
                // frame more than 0.1 s after the previous repeat. The press frame sees zero
                // elapsed time, so it never repeats at once.
                if (initial && ((float)gameTime.TotalGameTime.TotalSeconds - lastKeyTime > InitialRepeatTime))
                {
                    OnKeyTyped(lastKey);
                    lastKeyTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    initial = false;
                }
                else if (!initial && ((float)gameTime.TotalGameTime.TotalSeconds - lastKeyTime > SubsequentRepeatTime))
                {
                    OnKeyTyped(lastKey);
                    lastKeyTime = (float)gameTime.TotalGameTime.TotalSeconds;
                }
            }

            // This must stay last, because the next Update diffs against this snapshot and the
            // events above read it as the previous state.
            PreviousKeyboardState = CurrentKeyboardState;
        }
    }
}
