/*
 * Keeps a static registry of screens by integer id and tracks the single active one. A transition
 * deactivates the current screen, switches to the new one, raises ScreenChanged and then activates
 * the new screen.
 */
using System;
using System.Collections.Generic;

namespace Eldedex.RaldaNia.UI
{
    public static class ScreenManager
    {
        public static event EventHandler<ScreenChangedEventArgs> ScreenChanged;

        private static void OnScreenChanged(Screen previous, Screen current)
        {
            if (ScreenChanged != null)
            {
                var args = new ScreenChangedEventArgs
                               {
                                   Previous = previous,
                                   Current = current
                               };
                ScreenChanged(null, args);
            }
        }

        private static Dictionary<int, Screen> AvailableScreens { get; set; }

        static ScreenManager()
        {
            AvailableScreens = new Dictionary<int, Screen>();
        }

        public static void AddScreen(int id, Screen screen)
        {
            // Registering the same id again replaces the earlier screen.
            AvailableScreens[id] = screen;
        }

        public static Screen ActiveScreen { get; private set; }

        public static void TransitionToScreen(int id)
        {
            var previous = ActiveScreen;
            if (ActiveScreen != null)
            {
                ActiveScreen.Active = false;
                ActiveScreen.OnDeactivating();
            }
            
            // An unregistered id throws KeyNotFoundException here, and by this point the old
            // screen has already been deactivated.
            ActiveScreen = AvailableScreens[id];

            // Handlers run before the new screen is marked active or receives OnActivating. The
            // sender is null because the manager is static.
            OnScreenChanged(previous, ActiveScreen);

            if (ActiveScreen != null)
            {
                ActiveScreen.Active = true;
                ActiveScreen.OnActivating();
            }
        }

        public static Screen GetScreen(int id)
        {
            return AvailableScreens[id];
        }
    }
}
