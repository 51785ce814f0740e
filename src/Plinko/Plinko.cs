using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics;
using FarseerPhysics.Dynamics;

namespace Plinko
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Plinko : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public SpriteManager spriteManager;
        public LoadScreenManager loadScreenManager;

        /// <summary>
        /// gameState starts at its default, Start, so the load screen shows first.
        /// </summary>
        public enum GameState { Start, Running }
        public GameState gameState;

        //the phone's Back key is pressed for one frame, a game controller's is held: act on the press
        ButtonState lastBackState;

        public Plinko()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Portrait 480x800. SpriteManager lays out the board on a fixed 480x800 viewport, so
            // these sizes must match it.
            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;

            // Only drags for aiming and flicks for dropping are queued. SpriteManager reads no
            // other gesture types.
            TouchPanel.EnabledGestures = GestureType.HorizontalDrag |
                GestureType.Flick;

            graphics.IsFullScreen = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            spriteManager = new SpriteManager(this);
            Components.Add(spriteManager);

            loadScreenManager = new LoadScreenManager(this);
            Components.Add(loadScreenManager);
            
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
            // Allows the game to exit
            ButtonState backState = GamePad.GetState(PlayerIndex.One).Buttons.Back;
            // Acts only on the frame Back goes from released to pressed. A held button therefore
            // cannot both leave the game and then exit.
            if (backState == ButtonState.Pressed && lastBackState == ButtonState.Released)
            {
                // Back during play returns to the start screen. Back on the start screen exits.
                if (gameState == GameState.Running)
                {
                    gameState = GameState.Start;
                }
                else
                {
                    this.Exit();
                }
            }
            lastBackState = backState;
            // Exactly one of the two components is enabled and visible at a time.
            if (gameState == GameState.Start)
            {
                loadScreenManager.Visible = true;
                loadScreenManager.Enabled = true;
                spriteManager.Visible = false;
                spriteManager.Enabled = false;
            }
            else
            {
                loadScreenManager.Visible = false;
                loadScreenManager.Enabled = false;
                spriteManager.Visible = true;
                spriteManager.Enabled = true;
            }

            // Components run inside base.Update after the flags above are set, so a state change
            // takes effect in this same frame.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);

            base.Draw(gameTime);
        }
    }
}
