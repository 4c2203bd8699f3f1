using Eldedex.RaldaNia.UI;
using Microsoft.Xna.Framework;
using Xunit;

namespace Eldedex.RaldaNia.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartShowsTheMenuInTheTitledWindow()
        {
            fixture.Run(() =>
            {
                ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);
                fixture.Frames(3);

                Assert.Equal("GARDAREN Game - Name TBD", fixture.Game.Window.Title);
                Assert.Equal(1280, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(768, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                var menu = Assert.IsType<MenuScreen>(ScreenManager.ActiveScreen);
                Assert.Same(Cursor.GetDefaultCursor(CursorType.Select), menu.Cursor);
                var items = Assert.IsType<Menu>(Assert.Single(menu.Children)).Children;
                Assert.Equal(new[] { "Combat Prototype", "Shipyard Prototype", "Transformations Prototype" },
                    items.ConvertAll(item => ((MenuItem)item).Text));

                // The drawn frame holds the menu's white text.
                var pixels = new Color[1280 * 768];
                fixture.Game.GraphicsDevice.GetBackBufferData(pixels);
                Assert.Contains(pixels, pixel => pixel.R > 200 && pixel.G > 200 && pixel.B > 200);
            });
        }
    }
}
