/*
 * Runs the title screen. At startup it reads a saved sound setting from isolated storage. Each
 * frame it draws the background, a start button, a sound toggle and instruction text, and turns
 * mouse clicks into actions. A click counts only when the left button is released after a frame in
 * which it was held, so buttonState carries the last press from one Update to the next. Pressed or
 * muted images are shown by moving the white and off sprites on top of the black and on sprites,
 * and by parking them at (-100, -100), off screen, when they should be hidden.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO.IsolatedStorage;
using System.IO;


namespace Plinko
{
    public class LoadScreenManager : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        
        ComputerSprite background;
        ComputerSprite soundButtonOn;
        ComputerSprite startButtonBlack;
        ComputerSprite soundButtonOff;
        ComputerSprite startButtonWhite;
        ComputerSprite screenSprite;

        SpriteFont font;
        SpriteFont instructionFont;

        Rectangle startRectangle;
        Rectangle soundRectangle;

        /// <summary>
        /// Opened in Initialize and used again in Update when the sound setting is saved, so
        /// Initialize must run before any toggle.
        /// </summary>
        IsolatedStorageFile myStore;

        /// <summary>
        /// Left-button state seen on the previous Update; it is Pressed only between a press and
        /// the first frame after release.
        /// </summary>
        ButtonState buttonState;

        /// <summary>
        /// Stays true when no file exists or when the file cannot be parsed.
        /// </summary>
        public bool soundOn = true;

        /// <summary>
        /// Relative to the application's isolated store; holds one line, "True" or "False", written
        /// by the sound toggle.
        /// </summary>
        String filename = "file.dat";

        String instructionString = "Instructions -\nAim the Plinko disk by moving your finger\nhorizontally across the screen.  Flick your\nfinger down at the angle you want to launch\nthe Plinko disk.  You have 4 Plinko disks per game.";
        public LoadScreenManager(Game game)
            : base(game)
        { }

        public override void Initialize()
        {
            myStore = IsolatedStorageFile.GetUserStoreForApplication();   
           
            if (myStore.FileExists(filename))
            {
                IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Open, myStore);
                StreamReader sr = new StreamReader(fs);
                try
                {
                    string st;
                    // Every line is parsed, so the last line decides the value, and an empty file
                    // leaves the default of true.
                    while ((st = sr.ReadLine()) != null)
                    {
                        soundOn = bool.Parse(st);
                        
                    }
                    sr.Close();
                    fs.Close();
                }
                catch
                {
                    // A line that bool.Parse rejects ends up here: the streams are closed and the
                    // file is deleted, so the default applies and the next toggle writes a fresh
                    // file.
                    sr.Close();
                    fs.Close();
                    myStore.DeleteFile(filename);
                }
            }
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            font = Game.Content.Load<SpriteFont>("messagefont");

            // Positions are treated as sprite centres, which is why the hit rectangles below
            // subtract half the texture size.
            background = new ComputerSprite(Game.Content.Load<Texture2D>("background"), new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), Vector2.Zero, 0, 0, 1, Color.White);
            screenSprite = new ComputerSprite(Game.Content.Load<Texture2D>("screen"), new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), Vector2.Zero, 0, (float)Math.PI / 2, 1, Color.White);
            startButtonBlack = new ComputerSprite(Game.Content.Load<Texture2D>("blackbutton"), new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height/4), Vector2.Zero, 0, 0, 1, Color.White);
            // Example: a 480x800 viewport puts the button at (240, 200); a 200x80 texture then
            // gives the rectangle (140, 160, 200, 80).
            startRectangle = new Rectangle((int)(startButtonBlack.position.X- startButtonBlack.texture.Width/2), (int)(startButtonBlack.position.Y - startButtonBlack.texture.Height/2), startButtonBlack.texture.Width, startButtonBlack.texture.Height);
            soundButtonOn = new ComputerSprite(Game.Content.Load<Texture2D>("soundon"), new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), Vector2.Zero, 0, 0, 1, Color.White);
            soundRectangle = new Rectangle((int)(soundButtonOn.position.X- soundButtonOn.texture.Width / 2), (int)(soundButtonOn.position.Y - soundButtonOn.texture.Height / 2), soundButtonOn.texture.Width, soundButtonOn.texture.Height);

            // The pressed and muted images start parked off screen until input or soundOn brings
            // them over their buttons.
            startButtonWhite = new ComputerSprite(Game.Content.Load<Texture2D>("whitebutton"), new Vector2(-100, -100), Vector2.Zero, 0, 0, 1, Color.White);
            soundButtonOff = new ComputerSprite(Game.Content.Load<Texture2D>("soundoff"), new Vector2(-100, -100), Vector2.Zero, 0, 0, 1, Color.White);

            instructionFont = Game.Content.Load<SpriteFont>("instructionFont");
            
            base.LoadContent();         
        }

        public override void Update(GameTime gameTime)
        {
            MouseState ms = Mouse.GetState();

            if (ms.LeftButton == ButtonState.Pressed)
            {
                // Remembered so that the next frame with the button up can be treated as the end
                // of a click.
                buttonState = ButtonState.Pressed;
                
                // Start is tested first, so if the two rectangles overlap, start wins.
                if (startRectangle.Contains(new Point(Mouse.GetState().X, Mouse.GetState().Y)))
                {
                    startButtonWhite.position = startButtonBlack.position;
                }
                
                else if (soundRectangle.Contains(new Point(Mouse.GetState().X, Mouse.GetState().Y)))
                {
                    soundButtonOff.position = soundButtonOn.position;
                }
                
                else
                {
                    // Holding the button outside both rectangles clears both highlights.
                    startButtonWhite.position = new Vector2(-100, -100);
                    soundButtonOff.position = new Vector2(-100, -100);
                }
            }
            else
            {
                
                if (buttonState == ButtonState.Pressed)
                {
                    if (startRectangle.Contains(new Point(Mouse.GetState().X, Mouse.GetState().Y)))
                    {
                        ((Plinko)Game).gameState = Plinko.GameState.Running;
                        ((Plinko)Game).spriteManager.reset();
                        startButtonWhite.position = new Vector2(-100, -100);
                    }

                    else if (soundRectangle.Contains(new Point(Mouse.GetState().X, Mouse.GetState().Y)))
                    {
                        soundOn = !soundOn;
                        // FileMode.Create empties any existing file, so only the new value
                        // remains; WriteLine(bool) writes text that bool.Parse reads back in
                        // Initialize.
                        IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Create, myStore);
                        StreamWriter sw = new StreamWriter(fs);
                        sw.WriteLine(soundOn);
                        sw.Close();
                        fs.Close();
                        soundButtonOff.position = new Vector2(-100, -100);
                    }
                    
                    else
                    {
                        startButtonWhite.position = new Vector2(-100,-100);
                        soundButtonOff.position = new Vector2(-100, -100);
                    }
                }
                buttonState = ButtonState.Released;
            }

            // Runs every frame after the input handling, so the off icon's position always ends up
            // following soundOn, whatever was set above.
            if (!soundOn)
            {
                soundButtonOff.position = soundButtonOn.position;
            }
            else
            {
                soundButtonOff.position = new Vector2(-100, -100);
            }

            background.Update(gameTime);
            screenSprite.Update(gameTime);
            startButtonBlack.Update(gameTime);
            soundButtonOn.Update(gameTime);
            startButtonWhite.Update(gameTime);
            soundButtonOff.Update(gameTime);
            base.Update(gameTime);           
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw order sets the layering: the white and off sprites come after the black and on
            // sprites, so they cover them when moved into place.
            spriteBatch.Begin();
            background.Draw(spriteBatch);
            screenSprite.Draw(spriteBatch);
            startButtonBlack.Draw(spriteBatch);
            soundButtonOn.Draw(spriteBatch);
            startButtonWhite.Draw(spriteBatch);
            soundButtonOff.Draw(spriteBatch);
            // Subtracting half the measured text size centres the label on the start button's
            // centre.
            spriteBatch.DrawString(font, "start", startButtonBlack.position - (font.MeasureString("start")/2), Color.White);
            // Centres the instruction block horizontally, with its middle at three quarters of the
            // viewport height.
            spriteBatch.DrawString(instructionFont, instructionString, new Vector2(GraphicsDevice.Viewport.Width/2 - (instructionFont.MeasureString(instructionString).X/2), (3*GraphicsDevice.Viewport.Height / 4 - instructionFont.MeasureString(instructionString).Y/2)), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
