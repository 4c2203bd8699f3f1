/*
 * Runs the real game through fixture.Run and checks one job per test: the start menu, moving
 * between screens, the battle view, selection, move orders, camera controls, combat, the shipyard
 * and the transformations view. Some tests move the shared ScreenManager to a screen and call its
 * handlers directly. Others build a separate battle with NewBattle and step it by hand. Input
 * comes from the statically imported helpers (MouseAt, Key, Wheel, MiddleDrag, Update), and
 * drawing is checked by reading fixture.Snapshot pixels as a row-major array 1280 wide. Tests that
 * enter a screen press Escape at the end, which returns to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eldedex.RaldaNia.Controllers;
using Eldedex.RaldaNia.Input;
using Eldedex.RaldaNia.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Eldedex.RaldaNia.Tests.TestInput;

namespace Eldedex.RaldaNia.Tests
{
    /// <summary>One test a job, through the real game and its built content.</summary>
    [Collection("Game")]
    public class JobTests
    {
        /// <summary>
        /// One game instance shared by every test in the "Game" collection. xUnit runs the tests of
        /// a collection one at a time, so they take turns with this game's screens and state.
        /// </summary>
        private readonly GameFixture fixture;

        /// <summary>
        /// xUnit passes in the collection fixture. Nothing here creates or disposes the game.
        /// </summary>
        public JobTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>A battle joined as RaldaNiaGame.LoadContent joins it.</summary>
        private static (Battle, BattleScreen, BattleController) NewBattle()
        {
            // This battle is never given to ScreenManager. The tests that use it advance it
            // themselves with battle.Update instead of fixture.Frames.
            Battle battle = Battle.CreateDefault();
            var screen = new BattleScreen(battle);
            // The controller holds both the battle and the screen. Calling its handlers acts on
            // this pair only.
            return (battle, screen, new BattleController(battle, screen));
        }

        [Fact]
        public void StartShowsTheMenuInTheTitledWindow()
        {
            // This check runs before Run: at startup the MenuScreen must already be subscribed to
            // MouseMovedAtStart.
            Assert.Contains(fixture.MouseMovedAtStart.GetInvocationList(), handler => handler.Target is MenuScreen);
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
                // Drawing a few frames before the snapshot below gives it something rendered to
                // read.
                fixture.Frames(3);

                Assert.Equal("GARDAREN Game - Name TBD", fixture.Game.Window.Title);
                // The 1280 back buffer width is also the row stride used to index snapshot pixels
                // in the tests below.
                Assert.Equal(1280, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(768, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                var menu = Assert.IsType<MenuScreen>(ScreenManager.ActiveScreen);
                Assert.Same(Cursor.GetDefaultCursor(CursorType.Select), menu.Cursor);
                // The menu screen must have exactly one child, a Menu. Its children, in order, are
                // the MenuItems listed below.
                var items = Assert.IsType<Menu>(Assert.Single(menu.Children)).Children;
                Assert.Equal(new[] { "Combat Prototype", "Shipyard Prototype", "Transformations Prototype" },
                    items.Select(item => ((MenuItem)item).Text));
                // Near-white pixels show that something light, such as the item text, reached the
                // screen.
                Assert.Contains(fixture.Snapshot(), pixel => pixel.R > 200 && pixel.G > 200 && pixel.B > 200);
            });
        }

        [Fact]
        public void MenuItemsOpenTheirScreensAndEscapeReturns()
        {
            fixture.Run(() =>
            {
                // Index i here pairs with menu item i in the order asserted above: Combat goes to
                // BattleScreen, Shipyard to ShipyardScreen and Transformations to
                // TransformationsScreen.
                int[] screens = { ScreenIDs.BattleScreen, ScreenIDs.ShipyardScreen, ScreenIDs.TransformationsScreen };
                for (int i = 0; i < screens.Length; i++)
                {
                    // Each pass enters the menu again, so Children[0] is the Menu before item i is
                    // clicked.
                    ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
                    var menu = (Menu)ScreenManager.ActiveScreen.Children[0];
                    // The item's click handler is called directly, so nothing hit-tests the mouse
                    // position to pick the item.
                    menu.Children[i].OnMouseClick(null, MouseAt(Vector2.Zero));

                    Screen screen = ScreenManager.ActiveScreen;
                    // GetScreen returns the same instance the click opened, so screens are kept
                    // and reused rather than rebuilt.
                    Assert.Same(ScreenManager.GetScreen(screens[i]), screen);
                    Assert.True(screen.Active);
                    fixture.Frames(2);

                    // Escape returns to the menu and marks the screen it left as inactive.
                    screen.OnKeyPressed(Key(Keys.Escape));
                    Assert.IsType<MenuScreen>(ScreenManager.ActiveScreen);
                    Assert.False(screen.Active);
                }
            });
        }

        [Fact]
        public void BattleViewDrawsCirclingShipsAndFollowsATeamZeroShip()
        {
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.BattleScreen);
                var screen = (BattleScreen)ScreenManager.ActiveScreen;
                // On entry the camera follows a Ship, and that ship belongs to team 0.
                var followed = Assert.IsType<Ship>(screen.Camera.TargetObject);
                Assert.Same(screen.Battle.Teams[0], followed.Team);
                Vector2 start = followed.GridPosition;
                double heading = followed.Heading;

                fixture.Frames(3);

                // After real frames the followed ship is still brainless. Per ControllerTests it
                // keeps its speed and keeps turning, so its position changes and its heading
                // grows.
                Assert.IsType<BrainlessController>(followed.Controller);
                Assert.NotEqual(start, followed.GridPosition);
                Assert.True(followed.Heading > heading);
                // After updates, the camera target equals the followed ship's current Position.
                Assert.Equal(followed.Position, screen.Camera.Target);

                Color[] pixels = fixture.Snapshot();
                // The purple skybox fills the top-left corner; the hull bar above the ship is green.
                Color corner = pixels[5 * 1280 + 5];
                // Pixel (5, 5) is at index 5 * 1280 + 5. Blue and red above green is read as the
                // purple skybox.
                Assert.True(corner.B > corner.G && corner.R > corner.G, corner.ToString());
                // The hull bar is sampled one pixel row above the projection of the point Size
                // units up from the ship's grid position.
                Vector2 bar = screen.Camera.Project(new Vector3(followed.GridPosition.X, followed.Size, followed.GridPosition.Y));
                Color barPixel = pixels[((int)bar.Y - 1) * 1280 + (int)bar.X];
                Assert.True(barPixel.G > 150 && barPixel.R < 60, barPixel.ToString());
                screen.OnKeyPressed(Key(Keys.Escape));
            });
        }

        [Fact]
        public void HoveringAndClickingSelectsAFriendlyShipAndEmptySpaceDeselects()
        {
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.BattleScreen);
                var screen = (BattleScreen)ScreenManager.ActiveScreen;
                // Private reads the game's private battleController field, so the empty-space
                // click goes through the same controller the game itself wires up.
                var controller = Private<BattleController>(fixture.Game, "battleController");
                Ship thunder = screen.Battle.Teams[0].Ships[0];
                // A fresh PickingEngine, fed by Hover, decides what is under the mouse for this
                // test.
                var picking = new PickingEngine();
                // Setting the cursor to Move first makes the switch to Select on hover visible.
                screen.Cursor = Cursor.GetDefaultCursor(CursorType.Move);

                // Console captures standard output while the mouse is hovered over thunder.
                // Entering a ship prints "mouse enter".
                string output = Console(() => Hover(picking, screen.Battle, screen, thunder.Position));
                Assert.Contains("mouse enter", output);
                Assert.Same(Cursor.GetDefaultCursor(CursorType.Select), screen.Cursor);

                // The click goes to the hovered ship: HandleLeftButtonClick reports true, and the
                // selection becomes exactly thunder.
                Assert.True(picking.HandleLeftButtonClick());
                Assert.Equal(new GameObject[] { thunder }, screen.SelectedGameObjects);

                // Screen point (5, 5) shows the skybox corner and no ship, so a left click there
                // clears the selection.
                controller.LeftButtonClicked(null, MouseAt(new Vector2(5, 5)));
                Assert.Empty(screen.SelectedGameObjects);
                screen.OnKeyPressed(Key(Keys.Escape));
            });
        }

        [Fact]
        public void RightClickOnThePlaneSendsTheSelectionThereAndItStops()
        {
            fixture.Run(() =>
            {
                var (battle, screen, controller) = NewBattle();
                Ship thunder = battle.Teams[0].Ships[0];
                // The ship is put straight into the selection, with no click needed.
                screen.SelectedGameObjects.Add(thunder);
                // Ships move on the y = 0 plane, and GridPosition (X, Y) maps to world (X, 0, Y).
                // So this point's grid destination is (40, 30).
                var target = new Vector3(40, 0, 30);

                // The controller turns the screen point back into a point on the plane. The 0.5
                // tolerance allows for the round trip through pixel coordinates.
                controller.RightButtonClicked(null, MouseAt(screen.Camera.Project(target), ButtonState.Pressed));

                var navigation = Assert.IsType<DestinationNavigationController>(thunder.Controller);
                Assert.InRange(Vector2.Distance(navigation.Destination, new Vector2(target.X, target.Z)), 0, 0.5f);
                // The i == 0 term forces at least one update even if the speed reads 0 before the
                // first move. The loop then runs until the ship stops, at most 3000 updates.
                for (int i = 0; i < 3000 && (i == 0 || thunder.Speed != 0); i++)
                    battle.Update(Update(battle));
                Assert.Equal(0, thunder.Speed);
                // Stopping within Size of the destination matches the stop rule that
                // DestinationNavigationTests checks in isolation.
                Assert.True(Vector2.Distance(thunder.GridPosition, navigation.Destination) < thunder.Size);
            });
        }

        [Fact]
        public void ArrowKeysCycleTheFollowedShipAndTheMouseZoomsAndOrbits()
        {
            fixture.Run(() =>
            {
                var (battle, screen, controller) = NewBattle();
                List<Ship> ships = battle.Teams[0].Ships;

                // The first Right moves from ships[0] to ships[1], and the second wraps back to
                // ships[0]. Left from ships[0] wraps to the last ship, so cycling wraps in both
                // directions.
                controller.KeyPressed(null, Key(Keys.Right));
                Assert.Same(ships[1], screen.Camera.TargetObject);
                controller.KeyPressed(null, Key(Keys.Right));
                Assert.Same(ships[0], screen.Camera.TargetObject);
                controller.KeyPressed(null, Key(Keys.Left));
                Assert.Same(ships[ships.Count - 1], screen.Camera.TargetObject);
                // Following no ship of team 0, Left starts from its last ship and Right from its first.
                screen.Camera.TargetObject = battle.Teams[1].Ships[0];
                controller.KeyPressed(null, Key(Keys.Left));
                Assert.Same(ships[ships.Count - 1], screen.Camera.TargetObject);
                screen.Camera.TargetObject = null;
                controller.KeyPressed(null, Key(Keys.Right));
                Assert.Same(ships[0], screen.Camera.TargetObject);

                // One 120-unit wheel step divides the distance by 1.05, from 20 to about 19.048.
                controller.MouseWheelChanged(null, Wheel(120));
                Assert.Equal(20 / 1.05f, screen.Camera.Distance, 3);
                float theta = screen.Camera.Theta, phi = screen.Camera.Phi;
                // A middle drag turns each pixel into 0.01 radians: dx 10 adds 0.1 to Theta, and
                // dy -5 takes 0.05 from Phi.
                controller.MouseDragged(null, MiddleDrag(10, -5));
                Assert.Equal(theta + 0.1f, screen.Camera.Theta, 4);
                Assert.Equal(phi - 0.05f, screen.Camera.Phi, 4);
            });
        }

        [Fact]
        public void AttackingAnEnemyDamagesItWithBulletsUntilItIsRemoved()
        {
            fixture.Run(() =>
            {
                var (battle, screen, controller) = NewBattle();
                Ship thunder = battle.Teams[0].Ships[0];
                // Single also checks that team 1 holds exactly one ship.
                Ship challenger = battle.Teams[1].Ships.Single();
                Assert.Equal("Challenger", challenger.Name);
                var picking = new PickingEngine();

                // Hovering an enemy ship shows the Attack cursor, not Select.
                Hover(picking, battle, screen, challenger.Position);
                Assert.Same(Cursor.GetDefaultCursor(CursorType.Attack), screen.Cursor);
                // Clicking the friendly ship and then the enemy makes each ship target the other.
                thunder.OnLeftClick();
                challenger.OnLeftClick();
                Assert.Same(challenger, thunder.Target);
                Assert.Same(thunder, challenger.Target);

                // Twenty units apart puts each ship inside the 50-unit firing range checked in
                // ShipTests.
                challenger.GridPosition = thunder.GridPosition + new Vector2(20, 0);
                battle.Update(Update(battle));
                // One frame costs DamagePerSecond / 60 hull from 100, which matches a 1/60 s frame
                // from Update.
                Assert.Equal(100 - thunder.DamagePerSecond / 60f, challenger.HullStrength, 4);

                // Bullets fly both ways: each ship's shots go into its battle.
                Func<Ship, Bullet> shotAt = target => battle.GameObjects.OfType<Bullet>().FirstOrDefault(shot =>
                    Vector3.Distance(shot.Target, target.Position) < Vector3.Distance(shot.Target, (target == thunder ? challenger : thunder).Position));
                // The loop updates until each ship has a bullet aimed at it, at most 300 times.
                // shotAt counts a bullet as aimed at a ship when its Target is nearer that ship
                // than the other one.
                for (int i = 0; i < 300 && (shotAt(thunder) == null || shotAt(challenger) == null); i++)
                    battle.Update(Update(battle));
                Assert.NotNull(shotAt(thunder));
                Bullet bullet = shotAt(challenger);
                float distance = Vector3.Distance(bullet.Position, bullet.Target);
                // A single bullet update must move the bullet closer to its Target.
                bullet.Update(Update(battle));
                Assert.True(Vector3.Distance(bullet.Position, bullet.Target) < distance);
                // A bullet faster than its last stretch stops on its target, then dies.
                var fast = new Bullet { Target = new Vector3(1.5f, 0, 0), Speed = 3 };
                // Update() without a battle is enough here, because the bullet belongs to no
                // battle.
                fast.Update(Update());
                fast.Update(Update());
                Assert.False(fast.IsAlive);

                // Damage this large empties the hull in one frame. The battle drops the dead ship
                // from GameObjects in that same update.
                thunder.DamagePerSecond = 1e6f;
                battle.Update(Update(battle));
                Assert.False(challenger.IsAlive);
                Assert.DoesNotContain(challenger, battle.GameObjects);
                // The attacker keeps its dead Target until its own next update, which clears it.
                battle.Update(Update(battle));
                Assert.Null(thunder.Target);
            });
        }

        [Fact]
        public void ShipyardAttachesTheSelectedPartWhereTheMouseHitsTheHull()
        {
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.ShipyardScreen);
                var screen = (ShipyardScreen)ScreenManager.ActiveScreen;
                // The screen's first child is a FlowGrid holding the four part icons.
                List<Control> icons = ((FlowGrid)screen.Children[0]).Children;
                Assert.Equal(4, icons.Count);
                // A new design holds exactly one part, the hull, which later parts attach to.
                var design = Private<ShipDesign>(screen, "shipDesign");
                ShipPart hull = Assert.Single(design.ShipParts);

                // Clicking icon 1 selects its part. The selection is seen only as a background
                // different from icon 0's.
                icons[1].OnMouseClick(null, MouseAt(Vector2.Zero));
                Assert.NotSame(icons[0].Background, icons[1].Background);
                // The test treats world point (0, 1, 0) as lying on the hull surface. Moving over
                // it must change the picture, which shows a preview is drawn.
                MouseEventArgs overHull = MouseAt(screen.Camera.Project(new Vector3(0, 1, 0)));
                Color[] before = fixture.Snapshot();
                screen.OnMouseMoved(null, overHull);
                Assert.NotEqual(before, fixture.Snapshot());

                // A click attaches a "Buildup Block" as a child of the hull, placed within 0.05 of
                // the hit point.
                screen.OnMouseClick(null, overHull);
                ShipPart block = design.ShipParts[1];
                Assert.Equal("Buildup Block", block.Name);
                Assert.Same(hull, block.Parent);
                Assert.InRange(Vector3.Distance(new Vector3(0, 1, 0), block.BoneTransformation.Matrix.Translation), 0, 0.05f);

                // The click at (0, 2, 0) lands on the new block, so the next part's parent is the
                // block, not the hull.
                screen.OnMouseClick(null, MouseAt(screen.Camera.Project(new Vector3(0, 2, 0))));
                Assert.Same(block, design.ShipParts[2].Parent);

                // With icon 0 selected, a click over the hull adds nothing, and the count stays at
                // 3.
                icons[0].OnMouseClick(null, MouseAt(Vector2.Zero));
                screen.OnMouseClick(null, overHull);
                Assert.Equal(3, design.ShipParts.Count);

                screen.OnKeyPressed(Key(Keys.Escape));
                // This is the same screen object. Leaving and entering again resets its design to
                // the lone hull.
                ScreenManager.TransitionToScreen(ScreenIDs.ShipyardScreen);
                Assert.Single(Private<ShipDesign>(screen, "shipDesign").ShipParts);
                screen.OnKeyPressed(Key(Keys.Escape));
            });
        }

        [Fact]
        public void TransformationsHighlightsThePartUnderTheMouseAndTheCameraOrbits()
        {
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.TransformationsScreen);
                var screen = (TransformationsScreen)ScreenManager.ActiveScreen;
                // The sample ship's root holds 32 lollipop parts with 7 children each.
                SampleShipPart root = Private<SampleShip>(screen, "ship").Root;
                Assert.Equal(32, root.Children.Count);
                Assert.All(root.Children, lollipop => Assert.Equal(7, lollipop.Children.Count));

                // A pixel counts as green when G beats both R and B by more than 40. The count
                // measures how much highlight is drawn.
                Func<int> greenPixels = () => fixture.Snapshot().Count(pixel => pixel.G > pixel.R + 40 && pixel.G > pixel.B + 40);
                int green = greenPixels();
                // Hovering the projected origin selects the root, and the handler prints exactly
                // "1".
                string output = Console(() => screen.OnMouseMoved(null, MouseAt(screen.Camera.Project(Vector3.Zero))));
                Assert.True(root.Selected);
                Assert.Equal("1", output.Trim());
                // Highlighting the root must add more than 2000 green pixels.
                Assert.True(greenPixels() > green + 2000);

                SampleShipPart gun = root.Children[0].Children[0];
                Vector2 overGun = screen.Camera.Project(gun.Transform.Matrix.Translation);
                // Clicking over the first lollipop's first child moves the selection off the root.
                // Exactly one lollipop or child ends up selected, and the printed number is above
                // 1.
                output = Console(() => screen.OnMouseClick(null, MouseAt(overGun)));
                Assert.False(root.Selected);
                Assert.Single(root.Children.SelectMany(lollipop => lollipop.Children.Prepend(lollipop)), part => part.Selected);
                Assert.True(int.Parse(output.Trim()) > 1);

                float distance = screen.Camera.Distance, theta = screen.Camera.Theta;
                // On this screen a -120 wheel step multiplies the distance by 1.05.
                screen.OnMouseWheelChanged(null, Wheel(-120));
                Assert.Equal(distance * 1.05f, screen.Camera.Distance, 3);
                // A 20-pixel horizontal middle drag adds 0.2 to Theta, at the same 0.01 per pixel
                // as the battle camera.
                screen.OnMouseDragged(null, MiddleDrag(20, 0));
                Assert.Equal(theta + 0.2f, screen.Camera.Theta, 4);
                screen.OnKeyPressed(Key(Keys.Escape));
                Assert.IsType<MenuScreen>(ScreenManager.ActiveScreen);
            });
        }
    }
}
