using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AOoBGGame : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        public AudioManager audioManager;
        /// <summary>
        /// Created in LoadContent, because GraphicsDevice does not exist yet when the constructor
        /// runs.
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// Creates the GraphicsDeviceManager. The graphics device itself is not available yet
        /// inside this constructor.
        /// </summary>
        public AOoBGGame()
        {
            G.game = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // Asset names passed to Content.Load, such as "Textures/blank", are resolved relative
            // to this folder.
            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // With no real pad for player one, a virtual one played from the keyboard stands in.
            VirtualGamePad.AddIfNoPad(this);

            // In XNA, base.Initialize initializes the registered components and then calls
            // LoadContent.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            G.device = GraphicsDevice;
            G.modelTextures = new Dictionary<int, Texture2D>();
            G.LoadModels(Content);
            G.InitializeMaterial();
            G.light.direction = Vector3.Normalize(new Vector3(-1, -2, -1));
            G.light.color = Vector4.One;
            G.shadowMap = new ShadowMap(GraphicsDevice, Content);

            audioManager = new AudioManager(this);
            Services.AddService(typeof(AudioManager), audioManager);

            screenManager.AddScreen(new MainMenuScreen());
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
            // base.Update calls Update on every component in Components.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // base.Draw draws the drawable components, so the Clear has to come before it.
            base.Draw(gameTime);
        }

        static void Main()
        {
            using (AOoBGGame game = new AOoBGGame())
                game.Run();
        }
    }
}
