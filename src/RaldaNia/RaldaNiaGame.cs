using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Eldedex.RaldaNia;
using Eldedex.RaldaNia.Input;
using Eldedex.RaldaNia.UI;

namespace RaldaNia
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class RaldaNiaGame : Game
	{
		#region Private Fields
		
		private MouseInputManager mouseInputManager = new MouseInputManager();
        private KeyboardInputManager keyboardInputManager = new KeyboardInputManager();

        private Battle battle;
        private BattleController battleController;

		private GraphicsDeviceManager graphics;
		private SpriteBatch spriteBatch;
		private UpdateProperties updateProperties;
		private DrawProperties drawProperties;

		#endregion

        public RaldaNiaGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = GlobalSettings.WindowWidth;
            graphics.PreferredBackBufferHeight = GlobalSettings.WindowHeight;
            graphics.PreferMultiSampling = true;
            // MonoGame asks for 32 samples, which no visual offers; 4 is widely available.
            graphics.PreparingDeviceSettings += (sender, args) => args.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Subscribed before LoadContent moves to the menu screen, so the menu gets its mouse
            // events from that first change.
            ScreenManager.ScreenChanged += ScreenManager_ScreenChanged;

            // base.Initialize runs LoadContent, which creates battleController, so the
            // subscriptions below must come after this call.
            base.Initialize();

            // Set once the window exists, so the title is not lost.
            Window.Title = "GARDAREN Game - Name TBD";

			// These handlers stay on the battle controller for the life of the game, whichever
			// screen is active.
			mouseInputManager.LeftButtonClicked += battleController.LeftButtonClicked;
			mouseInputManager.RightButtonClicked += battleController.RightButtonClicked;
			mouseInputManager.MouseDragged += battleController.MouseDragged;

			mouseInputManager.MouseWheelChanged += battleController.MouseWheelChanged;

            keyboardInputManager.KeyPressed += battleController.KeyPressed;

            // This changes the presentation parameters after the device was created, so it may not
            // affect the back buffer.
            graphics.GraphicsDevice.PresentationParameters.MultiSampleCount = 16;
        }

        private void ScreenManager_ScreenChanged(object sender, ScreenChangedEventArgs args)
        {
            // Moves the wheel, drag and move handlers from the old screen to the new one so that
            // only the active screen receives them.
            if (args.Previous != null)
            {
                mouseInputManager.MouseWheelChanged -= args.Previous.OnMouseWheelChanged;
                mouseInputManager.MouseDragged -= args.Previous.OnMouseDragged;
                mouseInputManager.MouseMoved -= args.Previous.OnMouseMoved;
            }
            if (args.Current != null)
            {
                mouseInputManager.MouseWheelChanged += args.Current.OnMouseWheelChanged;
                mouseInputManager.MouseDragged += args.Current.OnMouseDragged;
                mouseInputManager.MouseMoved += args.Current.OnMouseMoved;
            }
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

			AssetManager.ContentManager = Content;

            InitializeCursors();

			battle = Battle.CreateDefault();

			BattleScreen battleScreen = new BattleScreen(battle);

            // Add screens
            ScreenManager.AddScreen(ScreenIDs.BattleScreen, battleScreen);
			// Needs battleScreen, which is created just above.
			battleController = new BattleController(battle, battleScreen);
            ScreenManager.AddScreen(ScreenIDs.MenuScreen, new MenuScreen());
            ScreenManager.AddScreen(ScreenIDs.ShipyardScreen, new ShipyardScreen());
            ScreenManager.AddScreen(ScreenIDs.TransformationsScreen, new TransformationsScreen());

            // The menu screen is the first screen shown.
            ScreenManager.TransitionToScreen(ScreenIDs.MenuScreen);

            LineRenderer.Effect = Content.Load<Effect>("Shaders/SimpleColor");
            LineRenderer.GraphicsDevice = GraphicsDevice;

            updateProperties = new UpdateProperties();
			drawProperties = new DrawProperties();
            drawProperties.SpriteBatch = spriteBatch;
			// Draw always uses the battle screen's camera, even while another screen is active.
			drawProperties.Camera = battleScreen.Camera;
            drawProperties.GraphicsDevice = GraphicsDevice;
			drawProperties.KeyboardInputManager = keyboardInputManager;
			drawProperties.MouseInputManager = mouseInputManager;
        }

        private void InitializeCursors()
        {
            // The Vector2 is each cursor's hotspot in texture pixels, for example (12, 12) for
            // Attack and Defend.
            Cursor.SetDefaultCursor(new Cursor(Content.Load<Texture2D>("UI/Cursors/Select"), new Vector2(0, 0)), CursorType.Select);
            Cursor.SetDefaultCursor(new Cursor(Content.Load<Texture2D>("UI/Cursors/Move"), new Vector2(4, 4)), CursorType.Move);
            Cursor.SetDefaultCursor(new Cursor(Content.Load<Texture2D>("UI/Cursors/Attack"), new Vector2(12, 12)), CursorType.Attack);
            Cursor.SetDefaultCursor(new Cursor(Content.Load<Texture2D>("UI/Cursors/Defend"), new Vector2(12, 12)), CursorType.Defend);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
			// Selection targets are only offered while the battle screen is active. Every other
			// screen gets an empty list.
			if (ScreenManager.ActiveScreen == ScreenManager.GetScreen(ScreenIDs.BattleScreen)) updateProperties.SelectableGameObjects = battle.SelectableGameObjects;
			else updateProperties.SelectableGameObjects = new List<Pickable>();

			updateProperties.GameObjects = battle.GameObjects;
			updateProperties.Camera = ScreenManager.ActiveScreen.Camera;
			updateProperties.GameTime = gameTime;

			// Mouse input is polled before keyboard input, and both run before the screen and
			// camera update, so those see this frame's input.
			mouseInputManager.Update(updateProperties);
            keyboardInputManager.Update(updateProperties);

            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

			// Only the active screen is updated. Inactive screens are frozen.
			ScreenManager.ActiveScreen.Update(updateProperties);
            ScreenManager.ActiveScreen.Camera.Update(updateProperties);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            drawProperties.GameTime = gameTime;
            GraphicsDevice.Clear(Color.Black);

            ScreenManager.ActiveScreen.Draw(drawProperties);

            // Sets depth testing back on for the next frame, in case 2D drawing turned it off.
            GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
        }
	}
}
