/*
 * Builds the main menu screen: a Menu holding three items, each wired to a click handler that asks
 * ScreenManager to switch to a prototype screen by its ScreenIDs value. The menu font is loaded
 * through AssetManager before the menu is built, and the menu is added as this screen's only
 * control.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia.Input;

namespace Eldedex.RaldaNia.UI {
    public class MenuScreen : Screen {
        /// <summary>
        /// The menu items only switch screens through the ScreenManager; the menu occupies a
        /// fixed 480x200 area at (400, 200).
        /// </summary>
        public MenuScreen() : base() {
            Font = AssetManager.GetAsset<SpriteFont>("Fonts/Menu");
            Menu mainMenu = new Menu();
            mainMenu.Bounds = new Rectangle(400, 200, 480, 200);

            // The items appear in AddMenuItem call order: combat, then shipyard, then
            // transformations.
            MenuItem combatMenuItem = new MenuItem("Combat Prototype");
            combatMenuItem.MouseClick += combatMenuItem_MouseClick;
            mainMenu.AddMenuItem(combatMenuItem);

            MenuItem shipyardMenuItem = new MenuItem("Shipyard Prototype");
            shipyardMenuItem.MouseClick += shipyardMenuItem_MouseClick;
            mainMenu.AddMenuItem(shipyardMenuItem);

            MenuItem transformationsMenuItem = new MenuItem("Transformations Prototype");
            transformationsMenuItem.MouseClick += transformationsMenuItem_MouseClick;
            mainMenu.AddMenuItem(transformationsMenuItem);

            AddControl(mainMenu);

            // Sets the same default Select cursor that the base Screen constructor already
            // assigns; the global:: qualified name refers to the Cursor type, not to this screen's
            // Cursor property.
            this.Cursor = global::Eldedex.RaldaNia.UI.Cursor.GetDefaultCursor(CursorType.Select);
        }

        /// <summary>
        /// Each handler ignores sender and args; the target screen is fixed per item.
        /// </summary>
        private void transformationsMenuItem_MouseClick(object sender, EventArgs args) {
            ScreenManager.TransitionToScreen(ScreenIDs.TransformationsScreen);
        }

        private void combatMenuItem_MouseClick(object sender, EventArgs args) {
            ScreenManager.TransitionToScreen(ScreenIDs.BattleScreen);
        }

        private void shipyardMenuItem_MouseClick(object sender, EventArgs args) {
            ScreenManager.TransitionToScreen(ScreenIDs.ShipyardScreen);
        }
    }
}
