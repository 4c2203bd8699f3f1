/*
 * Unit tests for picking, control layout, alignment and the orbit camera, plus tests that need the
 * running game's shared state: screen transitions, battle clicks, font inheritance, asset caching
 * and model attachment surfaces. The shared-state tests belong to one xunit collection with a
 * single GameFixture and run their bodies through fixture.Run. They put back what they change (the
 * active screen, selection, event handlers and content manager) so later tests start from the same
 * state. A GridPosition (x, y) is expected at world (x, 0, y), as the camera test shows.
 */
using System;
using System.Collections.Generic;
using Eldedex.RaldaNia.CameraSystem;
using Eldedex.RaldaNia.Geometry.Intersections;
using Eldedex.RaldaNia.Input;
using Eldedex.RaldaNia.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Eldedex.RaldaNia.Tests.TestInput;
using Ray = Eldedex.RaldaNia.Geometry.Ray;

namespace Eldedex.RaldaNia.Tests
{
    public class PickingTests
    {
        [Fact]
        public void PickingChoosesTheNearestObjectAndSignalsEachChangeOnce()
        {
            // near sits at world (0, 0, 5) and far at (0, 0, -5). far is listed first, so the pick
            // must depend on distance along the ray, not on list order.
            var near = new Ship { Name = "near", GridPosition = new Vector2(0, 5) };
            var far = new Ship { Name = "far", GridPosition = new Vector2(0, -5) };
            var events = new List<string>();
            foreach (Ship ship in new[] { near, far })
            {
                ship.MouseEnter += (sender, args) => events.Add("enter " + ((Ship)sender).Name);
                ship.MouseLeave += (sender, args) => events.Add("leave " + ((Ship)sender).Name);
                ship.LeftClick += (sender, args) => events.Add("left " + ((Ship)sender).Name);
                ship.MiddleClick += (sender, args) => events.Add("middle " + ((Ship)sender).Name);
                ship.RightClick += (sender, args) => events.Add("right " + ((Ship)sender).Name);
            }
            var picking = new PickingEngine();
            var properties = new UpdateProperties { SelectableGameObjects = new List<Pickable> { far, near } };

            properties.MouseRay = new Ray(new Vector3(0, 0, 20), -Vector3.UnitZ);
            // The ray from z = 20 looking down -Z reaches near first. Two updates with the same
            // ray must raise enter once, and each click goes to near and reports it was handled.
            picking.Update(properties);
            picking.Update(properties);
            Assert.True(picking.HandleLeftButtonClick());
            Assert.True(picking.HandleMiddleButtonClick());
            Assert.True(picking.HandleRightButtonClick());

            // From z = -20 looking along +Z, far is in front, so near gets leave and far gets
            // enter.
            properties.MouseRay = new Ray(new Vector3(0, 0, -20), Vector3.UnitZ);
            picking.Update(properties);
            // At y = 10 the ray misses both, so far gets leave, and clicks over nothing return
            // false and raise no events.
            properties.MouseRay = new Ray(new Vector3(0, 10, 20), -Vector3.UnitZ);
            picking.Update(properties);
            Assert.False(picking.HandleLeftButtonClick());
            Assert.False(picking.HandleRightButtonClick());

            Assert.Equal(new[] { "enter near", "left near", "middle near", "right near", "leave near", "enter far", "leave far" }, events);
        }
    }

    public class LayoutTests
    {
        [Fact]
        public void MenuStacksItsItemsAndRefusesOtherControls()
        {
            var menu = new Menu { Bounds = new Rectangle(400, 200, 480, 200) };
            menu.AddMenuItem(new MenuItem("a"));
            // A MenuItem added through AddControl must be placed like the others, as child 1 with
            // the menu as its parent.
            menu.AddControl(new MenuItem("b"));
            menu.AddMenuItem(new MenuItem("c"));

            // Items stack downward in the order added, each at the menu's x and width with height
            // 24.
            Assert.Equal(new Rectangle(400, 268, 480, 24), menu.Children[2].Bounds);
            Assert.Same(menu, menu.Children[1].Parent);
            // A refused control must leave the three children as they were.
            Assert.Throws<InvalidOperationException>(() => menu.AddControl(new PictureBox()));
            Assert.Equal(3, menu.Children.Count);
        }

        [Fact]
        public void FlowGridFillsRowsLeftToRightThenWraps()
        {
            // With padding 8 the first cell starts at 108. The next column is 64 + 8 further at
            // 180, and the third control wraps to a row 72 lower, also at 180.
            var grid = new FlowGrid(2, 64, 64) { Bounds = new Rectangle(100, 100, 300, 500), CellSpacing = 8, Padding = 8 };
            for (int i = 0; i < 3; i++)
                grid.AddControl(new PictureBox());

            Assert.Equal(new Rectangle(108, 108, 64, 64), grid.Children[0].Bounds);
            Assert.Equal(new Rectangle(180, 108, 64, 64), grid.Children[1].Bounds);
            Assert.Equal(new Rectangle(108, 180, 64, 64), grid.Children[2].Bounds);
        }

        [Fact]
        public void TabControlTakesOnlyTabPanelsAndContainersIgnoreDuplicates()
        {
            var tabs = new TabControl();
            var panel = new TabPanel();
            tabs.AddControl(panel);
            // Adding the same panel a second time keeps only one copy.
            tabs.AddControl(panel);

            Assert.Equal(new Control[] { panel }, tabs.Children);
            Assert.Throws<InvalidOperationException>(() => tabs.AddControl(new PictureBox()));
            // With no font set on the panel or its parentless TabControl, reading Font is expected
            // to throw rather than give null.
            Assert.Throws<NullReferenceException>(() => panel.Font);
        }

        /// <summary>
        /// For bounds (10, 20, 100, 50), centering 31 × 11 gives 44.5 and 39.5, snapped to 44 and
        /// 39. Right and bottom alignment of the 130-wide size gives 10 + 100 - 130 = -20 and 20 +
        /// 50 - 10 = 60.
        /// </summary>
        [Theory]
        [InlineData(HorizontalAlignment.Left, VerticalAlignment.Top, 30, 10, 10, 20)]
        [InlineData(HorizontalAlignment.Center, VerticalAlignment.Center, 31, 11, 44, 39)]
        [InlineData(HorizontalAlignment.Right, VerticalAlignment.Bottom, 130, 10, -20, 60)]
        public void AlignmentPlacesSnapsAndSpillsPastTheBounds(HorizontalAlignment horizontal, VerticalAlignment vertical, float width, float height, float x, float y)
        {
            Assert.Equal(new Vector2(x, y), Alignment.Align(new Rectangle(10, 20, 100, 50), new Vector2(width, height), horizontal, vertical));
        }

        [Fact]
        public void AlignmentTruncatesNegativePositionsTowardsZero()
        {
            // Centering gives -10 + (5 - 10) / 2 = -12.5. The test expects -12, truncated toward
            // zero, where flooring would give -13.
            Assert.Equal(new Vector2(-12, -12), Alignment.Align(new Rectangle(-10, -10, 5, 5), new Vector2(10, 10), HorizontalAlignment.Center, VerticalAlignment.Center));
        }
    }

    public class CameraTests
    {
        [Fact]
        public void UnprojectGivesTheRayThroughTheProjectedPoint()
        {
            var camera = new Camera { Target = new Vector3(3, 0, 4), Distance = 30 };
            var point = new Vector3(5, 1, -2);

            // A near-zero cross product means the ray passes through the point, and a positive dot
            // product means the point lies ahead of the ray's origin.
            Ray ray = camera.Unproject(camera.Project(point));

            Vector3 toPoint = point - ray.Origin;
            Assert.True(Vector3.Cross(toPoint, ray.Direction).Length() < 0.01f);
            Assert.True(Vector3.Dot(toPoint, ray.Direction) > 0);
            Assert.True(Vector2.Distance(new Vector2(640, 384), camera.Project(camera.Target)) < 0.01f);
        }

        [Fact]
        public void CameraOrbitsByThetaAndPhiAndFollowsItsObject()
        {
            // With Phi a quarter turn the camera sits straight above the target at the orbit
            // distance. With Phi 0, a quarter-turn Theta puts it on +X.
            var camera = new Camera { Distance = 10, Phi = MathHelper.PiOver2 };
            Assert.True(Vector3.Distance(new Vector3(0, 10, 0), camera.RelativePosition) < 1e-4f);
            camera.Phi = 0;
            camera.Theta = MathHelper.PiOver2;
            Assert.True(Vector3.Distance(new Vector3(10, 0, 0), camera.RelativePosition) < 1e-4f);

            var ship = new Ship { GridPosition = new Vector2(7, 8) };
            // Following an object, Update must copy the ship's position (7, 0, 8), from grid
            // position (7, 8), into Target.
            camera.TargetType = CameraTargetType.Object;
            camera.TargetObject = ship;
            camera.Update(Update());
            Assert.Equal(new Vector3(7, 0, 8), camera.Target);
            // The view follows too: the object lies straight ahead at the orbit distance.
            Assert.True(Vector3.Distance(new Vector3(0, 0, -10), Vector3.Transform(ship.Position, camera.ViewMatrix)) < 1e-4f);
        }
    }

    /// <summary>Rules that rest on the game's shared state: screens, cursors, assets and models.</summary>
    [Collection("Game")]
    public class SharedStateTests
    {
        private readonly GameFixture fixture;

        public SharedStateTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ScreenManagerDeactivatesSwapsSignalsThenActivates()
        {
            fixture.Run(() =>
            {
                // Starting from the menu screen makes the transition below begin from a known
                // screen, whatever earlier tests left.
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
                Screen menu = ScreenManager.ActiveScreen;
                Screen shipyard = ScreenManager.GetScreen(ScreenIDs.ShipyardScreen);
                var events = new List<string>();
                // The handlers record the order of events. The menu is already inactive during
                // Deactivating, ScreenChanged sees menu then shipyard, and the shipyard is already
                // active during Activating.
                EventHandler<EventArgs> deactivating = (sender, args) => events.Add("deactivating, active " + menu.Active);
                EventHandler<ScreenChangedEventArgs> changed = (sender, args) => events.Add("changed " + (args.Previous == menu) + " " + (args.Current == shipyard));
                EventHandler<EventArgs> activating = (sender, args) => events.Add("activating, active " + shipyard.Active);
                menu.Deactivating += deactivating;
                ScreenManager.ScreenChanged += changed;
                shipyard.Activating += activating;
                // The handlers are removed in finally, so a throwing transition does not leave
                // them on screens that other tests share.
                try
                {
                    ScreenManager.TransitionToScreen(ScreenIDs.ShipyardScreen);
                }
                finally
                {
                    menu.Deactivating -= deactivating;
                    ScreenManager.ScreenChanged -= changed;
                    shipyard.Activating -= activating;
                }

                Assert.Equal(new[] { "deactivating, active False", "changed True True", "activating, active True" }, events);
                Assert.False(menu.Active);
                // An unknown screen id fails with KeyNotFoundException. The menu is then restored
                // for the tests that follow.
                Assert.Throws<KeyNotFoundException>(() => ScreenManager.TransitionToScreen(99));
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
            });
        }

        [Fact]
        public void ClickOnEmptySpaceKeepsTheSelectionWhileTheBattleIsNotShown()
        {
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
                var screen = (BattleScreen)ScreenManager.GetScreen(ScreenIDs.BattleScreen);
                screen.SelectedGameObjects.Add(screen.Battle.Teams[0].Ships[0]);

                // The game's battleController is fetched through the Private helper, and its click
                // handler is called directly while the menu, not the battle, is shown.
                Private<BattleController>(fixture.Game, "battleController").LeftButtonClicked(null, MouseAt(Vector2.Zero));

                // The one selected ship must survive, and the selection is cleared so the shared
                // battle screen keeps no ship from this test.
                Assert.Single(screen.SelectedGameObjects);
                screen.SelectedGameObjects.Clear();
            });
        }

        [Fact]
        public void ControlsTakeTheFontOfTheirNearestAncestor()
        {
            fixture.Run(() =>
            {
                var menu = (Menu)ScreenManager.GetScreen(ScreenIDs.MenuScreen).Children[0];
                var font = AssetManager.GetAsset<SpriteFont>("Fonts/Menu");

                Assert.Same(font, menu.Children[0].Font);
                // A null Font is expected to mean "inherit": after being added to the menu and
                // removed again, own must still report the menu font.
                var own = new MenuItem("x") { Font = null };
                menu.AddMenuItem(own);
                menu.RemoveControl(own);
                Assert.Same(font, own.Font);
            });
        }

        private class CountingContent : ContentManager
        {
            public int Loads;

            /// <summary>
            /// ContentManager needs a service provider. An empty container is enough here because
            /// Load never reaches the base class.
            /// </summary>
            public CountingContent() : base(new GameServiceContainer())
            {
            }

            public override T Load<T>(string assetName)
            {
                Loads++;
                // Every call returns a fresh List<int>, so any other T throws InvalidCastException
                // at this cast.
                return (T)(object)new List<int>();
            }
        }

        [Fact]
        public void AssetManagerLoadsEachNameOnce()
        {
            fixture.Run(() =>
            {
                // The real content manager is saved and restored in finally, because AssetManager
                // is shared by every test in the collection.
                ContentManager saved = AssetManager.ContentManager;
                var counting = new CountingContent();
                AssetManager.ContentManager = counting;
                try
                {
                    var first = AssetManager.GetAsset<List<int>>("Counted/One");
                    // A second request for the same name must return the same instance without
                    // another Load. Asking for it as string must throw, since this manager only
                    // ever produces a List<int>.
                    Assert.Same(first, AssetManager.GetAsset<List<int>>("Counted/One"));
                    Assert.Equal(1, counting.Loads);
                    Assert.Throws<InvalidCastException>(() => AssetManager.GetAsset<string>("Counted/One"));
                }
                finally
                {
                    AssetManager.ContentManager = saved;
                }
            });
        }

        [Fact]
        public void AttachmentSurfacesFindTheNearestFrontFaceOfTheModel()
        {
            fixture.Run(() =>
            {
                var surfaces = AttachmentSurfaces.FromModel(AssetManager.GetAsset<Model>("Models/AttachPoints/HullCruiseAttachPoints"));
                Assert.Equal(12, surfaces.Triangles.Count);

                // From height 5 straight down at (1, 0.5), the hit is on a +Y face at y = 1,
                // distance 4. From x = 10 along -X, it is on a +X face at x = 4, distance 6.
                IntersectionData top = surfaces.FindIntersection(new Ray(new Vector3(1, 5, 0.5f), -Vector3.UnitY));
                Assert.Equal(4, top.T, 4);
                Assert.Equal(new Vector3(1, 1, 0.5f), top.Position);
                Assert.Equal(Vector3.UnitY, top.SurfaceNormal);

                IntersectionData side = surfaces.FindIntersection(new Ray(new Vector3(10, 0, 0), -Vector3.UnitX));
                Assert.Equal(Vector3.UnitX, side.SurfaceNormal);
                Assert.Equal(6, side.T, 4);

                // From inside, every face it meets faces away.
                Assert.Null(surfaces.FindIntersection(new Ray(Vector3.Zero, Vector3.UnitY)));
                // A ray above the model moving upward meets nothing, and an empty set of surfaces
                // never hits anything.
                Assert.Null(surfaces.FindIntersection(new Ray(new Vector3(1, 5, 0), Vector3.UnitY)));
                Assert.Null(AttachmentSurfaces.Empty.FindIntersection(new Ray(new Vector3(1, 5, 0), -Vector3.UnitY)));
            });
        }
    }
}
