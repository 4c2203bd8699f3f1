/*
 * Polls the mouse once per update and compares the new snapshot with the one kept from the
 * previous update, turning the differences into wheel, move, drag, press, click, release and
 * double-click events. Each update first finds the UI control under the cursor, then builds a
 * world ray from the cursor through the camera and lets the PickingEngine refresh which pickable
 * object the cursor is over. A left press goes to that control first, then to the picking engine,
 * and only if neither takes it to the active screen and this class's own events. Middle and right
 * presses skip controls and the screen. Update must run once per frame, because it is the only
 * place the previous snapshot advances.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Eldedex.RaldaNia.UI;

namespace Eldedex.RaldaNia.Input
{
    /// <summary>
    /// Handles processing of input from the mouse.
    /// </summary>
    public class MouseInputManager
    {
        #region Fields
        /// <summary>
        /// Cursor positions of the last click per button that reached this class's own events;
        /// presses taken by a control or the picking engine leave them unchanged.
        /// </summary>
        private Vector2 lastLeftClickPosition;
        private Vector2 lastMiddleClickPosition;
        private Vector2 lastRightClickPosition;
        /// <summary>
        /// Total game time in seconds of those same clicks, kept as float and starting at zero like
        /// the positions.
        /// </summary>
        private float lastLeftClickTime;
        private float lastMiddleClickTime;
        private float lastRightClickTime;

        /// <summary>
        /// In seconds: a second press counts as a double click only if it comes strictly less than
        /// this long after the recorded one.
        /// </summary>
        private readonly float DoubleClickTimeLimit = 0.5f;
        /// <summary>
        /// Pixel limit on the Manhattan distance between the two presses, compared strictly: first
        /// press at (100,100) and second at (102,101) gives 2+1=3, a double click, while (102,102)
        /// gives 4 and does not.
        /// </summary>
        private readonly int DoubleClickNudgeLimit = 4;
        #endregion
        #region Properties
        /// <summary>
        /// The <see cref="PickingEngine"/> associated with this <see cref="MouseInputManager"/>.
        /// </summary>
        public PickingEngine PickingEngine { get; private set; }

        /// <summary>
        /// The before state of the mouse.
        /// </summary>
        internal MouseState PreviousMouseState { get; private set; }

        /// <summary>
        /// The current state of the mouse.
        /// </summary>
        internal MouseState CurrentMouseState { get; private set; }
        #endregion
        #region Events

        /// <summary>
        /// Raised only for left presses that no control and no picked object consumed; on one press
        /// edge Clicked fires before Pressed, and DoubleClicked, when it applies, after both.
        /// </summary>
        internal event EventHandler<MouseEventArgs> LeftButtonDoubleClicked;
        internal event EventHandler<MouseEventArgs> LeftButtonClicked;
        internal event EventHandler<MouseEventArgs> LeftButtonPressed;
        internal event EventHandler<MouseEventArgs> LeftButtonReleased;

        internal event EventHandler<MouseEventArgs> MiddleButtonDoubleClicked;
        internal event EventHandler<MouseEventArgs> MiddleButtonClicked;
        internal event EventHandler<MouseEventArgs> MiddleButtonPressed;
        internal event EventHandler<MouseEventArgs> MiddleButtonReleased;

        internal event EventHandler<MouseEventArgs> RightButtonDoubleClicked;
        internal event EventHandler<MouseEventArgs> RightButtonClicked;
        internal event EventHandler<MouseEventArgs> RightButtonPressed;
        internal event EventHandler<MouseEventArgs> RightButtonReleased;

        /// <summary>
        /// MouseMoved fires on any change of X or Y; MouseDragged fires in the same update whenever
        /// a button is down in the current snapshot.
        /// </summary>
        internal event EventHandler<MouseEventArgs> MouseMoved;
        internal event EventHandler<MouseEventArgs> MouseDragged;
        internal event EventHandler<MouseWheelEventArgs> MouseWheelChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MouseInputManager"/> class.
        /// </summary>
        public MouseInputManager()
        {
            // The engine's hover target is refreshed at the start of every Update, so its click
            // handlers always act on the object under the cursor in that same frame.
            PickingEngine = new PickingEngine();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Each raiser builds a fresh argument object from the previous and current snapshots;
        /// since the previous snapshot advances only at the end of Update, handlers see this
        /// frame's before/after pair, and no arguments are built when nobody is subscribed.
        /// </summary>
        private void OnLeftButtonDoubleClicked()
        {
            if (LeftButtonDoubleClicked != null)
            {
                LeftButtonDoubleClicked(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnLeftButtonClicked()
        {
            if (LeftButtonClicked != null)
            {
                LeftButtonClicked(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnLeftButtonPressed()
        {
            if (LeftButtonPressed != null)
            {
                LeftButtonPressed(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnLeftButtonReleased()
        {
            if (LeftButtonReleased != null)
            {
                LeftButtonReleased(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnMiddleButtonDoubleClicked()
        {
            if (MiddleButtonDoubleClicked != null)
            {
                MiddleButtonDoubleClicked(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnMiddleButtonClicked()
        {
            if (MiddleButtonClicked != null)
            {
                MiddleButtonClicked(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnMiddleButtonPressed()
        {
            if (MiddleButtonPressed != null)
            {
                MiddleButtonPressed(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnMiddleButtonReleased()
        {
            if (MiddleButtonReleased != null)
            {
                MiddleButtonReleased(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnRightButtonDoubleClicked()
        {
            if (RightButtonDoubleClicked != null)
            {
                RightButtonDoubleClicked(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnRightButtonClicked()
        {
            if (RightButtonClicked != null)
            {
                RightButtonClicked(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnRightButtonPressed()
        {
            if (RightButtonPressed != null)
            {
                RightButtonPressed(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnRightButtonReleased()
        {
            if (RightButtonReleased != null)
            {
                RightButtonReleased(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnMouseMoved()
        {
            if (MouseMoved != null)
            {
                MouseMoved(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        private void OnMouseDragged()
        {
            if (MouseDragged != null)
            {
                MouseDragged(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        /// <summary>
        /// The wheel event carries its own argument type built from the same two snapshots.
        /// </summary>
        private void OnMouseWheelChanged()
        {
            if (MouseWheelChanged != null)
            {
                MouseWheelChanged(this, new MouseWheelEventArgs(PreviousMouseState, CurrentMouseState));
            }
        }

        /// <summary>
        /// Updates this instance of <see cref="MouseInputManager"/> to process input from the mouse.
        /// </summary>
        /// <param name="properties">Properties of content to use when updating.</param>
        internal void Update(UpdateProperties properties)
        {
            GameTime gameTime = properties.GameTime;
            // Read once, so every test below works on one consistent snapshot even if the hardware
            // state changes during the call.
            CurrentMouseState = Mouse.GetState();

            // Searched before any other step although only the left press uses the result.
            var activeControl = this.FindActiveControl(
                new Vector2(CurrentMouseState.X, CurrentMouseState.Y),
                ScreenManager.ActiveScreen.Children);

            // The ray has to be stored in the properties before the picking engine runs, since its
            // update reads the mouse ray from them.
            properties.MouseRay = properties.Camera.Unproject(new Vector2(CurrentMouseState.X, CurrentMouseState.Y));

            this.PickingEngine.Update(properties);

            // The mouse wheel has changed this update.
            if (CurrentMouseState.ScrollWheelValue != PreviousMouseState.ScrollWheelValue)
            {
                OnMouseWheelChanged();
            }

            // The mouse position has changed this update.
            if (CurrentMouseState.X != PreviousMouseState.X || CurrentMouseState.Y != PreviousMouseState.Y)
            {
                OnMouseMoved();

                // Only the current state is checked, so a frame in which a button goes down while
                // the cursor moves already counts as a drag.
                if (CurrentMouseState.LeftButton == ButtonState.Pressed ||
                    CurrentMouseState.MiddleButton == ButtonState.Pressed ||
                    CurrentMouseState.RightButton == ButtonState.Pressed)
                {
                    OnMouseDragged();
                }
            }

            // The left mouse button has been clicked this update.
            if (CurrentMouseState.LeftButton == ButtonState.Pressed && PreviousMouseState.LeftButton == ButtonState.Released)
            {
                // A control under the cursor takes the press outright: no picking, screen handler,
                // click events or double-click bookkeeping happen for it.
                if (activeControl != null)
                {
                    activeControl.OnMouseClick(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));
                }
                else if (!this.PickingEngine.HandleLeftButtonClick())
                {
                    // The screen hears about the press before this class's own subscribers do.
                    ScreenManager.ActiveScreen.OnMouseClick(this, new MouseEventArgs(PreviousMouseState, CurrentMouseState));

                    OnLeftButtonClicked();

                    OnLeftButtonPressed();

                    // A double click event has occurred.
                    if (gameTime.TotalGameTime.TotalSeconds - lastLeftClickTime < DoubleClickTimeLimit &&
                        Math.Abs(lastLeftClickPosition.X - CurrentMouseState.X) + Math.Abs(lastLeftClickPosition.Y - CurrentMouseState.Y) < DoubleClickNudgeLimit)
                    {
                        // Compares against the click recorded before this one, measured in total
                        // game time.
                        OnLeftButtonDoubleClicked();
                    }

                    // Recorded after the test and on every accepted click, so three quick clicks
                    // at 1.0s, 1.3s and 1.6s raise a double click on the second and again on the
                    // third.
                    lastLeftClickTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    lastLeftClickPosition = new Vector2(CurrentMouseState.X, CurrentMouseState.Y);
                }
            }

            // The left mouse button has been released this update.
            if (CurrentMouseState.LeftButton == ButtonState.Released && PreviousMouseState.LeftButton == ButtonState.Pressed)
            {
                // Raised even when the matching press was taken by a control or a picked object,
                // so subscribers can see a release without a press.
                OnLeftButtonReleased();
            }

            // The middle mouse button has been clicked this update.
            if (CurrentMouseState.MiddleButton == ButtonState.Pressed && PreviousMouseState.MiddleButton == ButtonState.Released)
            {
                // Middle presses bypass UI controls and the screen; only a picked object can take
                // them.
                if (!this.PickingEngine.HandleMiddleButtonClick())
                {
                    OnMiddleButtonClicked();

                    OnMiddleButtonPressed();

                    // A double click event has occurred.
                    if (gameTime.TotalGameTime.TotalSeconds - lastMiddleClickTime < DoubleClickTimeLimit &&
                        Math.Abs(lastMiddleClickPosition.X - CurrentMouseState.X) + Math.Abs(lastMiddleClickPosition.Y - CurrentMouseState.Y) < DoubleClickNudgeLimit)
                    {
                        OnMiddleButtonDoubleClicked();
                    }

                    lastMiddleClickTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    lastMiddleClickPosition = new Vector2(CurrentMouseState.X, CurrentMouseState.Y);
                }
            }

            // The middle mouse button has been released this update.
            if (CurrentMouseState.MiddleButton == ButtonState.Released && PreviousMouseState.MiddleButton == ButtonState.Pressed)
            {
                OnMiddleButtonReleased();
            }

            // The right mouse button has been clicked this update.
            if (CurrentMouseState.RightButton == ButtonState.Pressed && PreviousMouseState.RightButton == ButtonState.Released)
            {
                // Same routing as the middle button: a picked object first, otherwise the
                // right-button events and double-click test.
                if (!this.PickingEngine.HandleRightButtonClick())
                {
                    OnRightButtonClicked();

                    OnRightButtonPressed();

                    // A double click event has occurred.
                    if (gameTime.TotalGameTime.TotalSeconds - lastRightClickTime < DoubleClickTimeLimit &&
                        Math.Abs(lastRightClickPosition.X - CurrentMouseState.X) + Math.Abs(lastRightClickPosition.Y - CurrentMouseState.Y) < DoubleClickNudgeLimit)
                    {
                        OnRightButtonDoubleClicked();
                    }

                    lastRightClickTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    lastRightClickPosition = new Vector2(CurrentMouseState.X, CurrentMouseState.Y);
                }
            }

            // The right mouse button has been released this update.
            if (CurrentMouseState.RightButton == ButtonState.Released && PreviousMouseState.RightButton == ButtonState.Pressed)
            {
                OnRightButtonReleased();
            }

            // Must stay the last step: every edge test above needs the old snapshot, and the next
            // update needs this one as its baseline.
            PreviousMouseState = CurrentMouseState;
        }

        /// <summary>
        /// Finds the active <see cref="Control"/> using the mouse position.
        /// </summary>
        /// <param name="mousePosition">The mouse position to use when finding the active control.</param>
        /// <param name="controls">A list of controls to search in.</param>
        /// <returns>The active <see cref="Control"/> at the specified mouse position.</returns>
        private Control FindActiveControl(Vector2 mousePosition, System.Collections.Generic.List<Control> controls)
        {
            // A screen or container without a child list yields no control.
            if (controls == null)
            {
                return null;
            }

            // The first match in list order wins; a container's children are searched, depth
            // first, before the container's own bounds, so a child at the cursor is returned in
            // preference to its parent.
            foreach (var control in controls)
            {
                if (control is Container)
                {
                    var container = control as Container;

                    Control cont = FindActiveControl(mousePosition, container.Children);

                    if (cont != null)
                    {
                        return cont;
                    }
                }

                // Check to see if the mouse position is within the bounds of this active control.
                if (control.Bounds.Contains((int)mousePosition.X, (int)mousePosition.Y))
                {
                    // The cursor is truncated to whole pixels before the bounds test, so (10.9,
                    // 5.2) is tested as (10, 5).
                    return control;
                }
            }

            // No hit returns null, which lets a left press fall through to the picking engine.
            return null;
        }
        #endregion
        #region Top Level Properties

        /// <summary>
        /// Gets the position of the mouse.
        /// </summary>
        internal Vector2 Position
        {
            // Reflects the snapshot taken by the latest Update, not a fresh read of the hardware.
            get { return new Vector2(CurrentMouseState.X, CurrentMouseState.Y); }
        }
        #endregion
    }
}
