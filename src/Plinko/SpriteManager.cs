/*
 * Runs the Plinko board: LoadContent builds a Farseer world of static borders, pegs and bin
 * dividers plus one dynamic disc, and Update drives a three-state turn cycle. While Aiming,
 * horizontal drags slide the disc along the top and a downward flick launches it; while Running
 * the world is stepped until the disc sleeps, then its bin is scored and the next drop set up.
 * After four scored drops the turn is Completed, and a play-again button resets the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics.Contacts;

namespace Plinko
{
    public class SpriteManager : DrawableGameComponent
    {
        //---------------------- physics things
        private SpriteBatch spriteBatch;
        private World world;
        private Viewport viewport;
        /// <summary>
        /// Static so setDiscLocation can reach it; it is only assigned in LoadContent, so that call
        /// must come afterwards.
        /// </summary>
        static PhysicsSprite discSprite;
        /// <summary>
        /// Index 0 is the left side border, whose scaled width the drag clamp and score text use as
        /// the wall thickness.
        /// </summary>
        private List<PhysicsSprite> borders = new List<PhysicsSprite>();
        private List<PhysicsSprite> pegSprites = new List<PhysicsSprite>();
        /// <summary>
        /// Kept in left-to-right order; getScore compares the disc's x against indices 0 to 5 to
        /// find its bin.
        /// </summary>
        private List<PhysicsSprite> dividerSprites = new List<PhysicsSprite>();
        private UserSprite cursorSprite;
        private Random rand = new Random();
        private enum TurnState { Aiming, Running, Completed };
        private TurnState turnState;
        private SpriteFont spriteFont;
        private ComputerSprite backgroundSprite;
        private int score = 0;
        private int drop = 1;
        private SoundEffect soundEffect;
        /// <summary>
        /// Body id of the last thing the disc hit, so the sound plays once per new contact rather
        /// than on every touch; reset restores this starting value.
        /// </summary>
        private int lastCollisionBodyID = 500;
        private ComputerSprite buttonSprite;
        private Rectangle buttonRectangle = new Rectangle();
        private const int ROWS = 9, COLUMNS = 6;

        public SpriteManager(Game game) : base(game) { }

        public override void Initialize()
        {
            // Gravity points along +Y, which is down in screen space, so meters and pixels agree
            // on direction.
            world = new World(9.8f * Vector2.UnitY);
            viewport = new Viewport(0, 0, 480, 800);
            base.Initialize();
        }//method Initialize

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The left and right walls and the floor sit 7.5 px in from their edges; the fourth
            // border is centered 7.5 px above the top.
            borders.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("sideborder"), 
                new Vector2(15f / 2, viewport.Height / 2),
                Vector2.Zero, 0f, 0f, 1f, Color.White, world, 
                PhysicsSprite.PhysicsSpriteBodyType.Rectangle, true));
            borders.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("sideborder"),
                new Vector2(viewport.Width - 15f / 2, viewport.Height / 2),
                Vector2.Zero, 0f, 0f, 1f, Color.White, world, 
                PhysicsSprite.PhysicsSpriteBodyType.Rectangle, true));
            borders.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("bottomborder"),
                new Vector2(viewport.Width / 2, viewport.Height - 15f / 2),
                Vector2.Zero, 0f, 0f, 1f, Color.White, world, 
                PhysicsSprite.PhysicsSpriteBodyType.Rectangle, true));
            borders.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("bottomborder"),
                new Vector2(viewport.Width / 2, -15f / 2), Vector2.Zero, 0f, 0f, 
                1f, Color.White, world, PhysicsSprite.PhysicsSpriteBodyType.Rectangle, true));
            // The body is moved down by half the disc's scaled height so the disc starts fully on
            // screen at top center; the same start point is reused for each new drop.
            discSprite = new PhysicsSprite(Game.Content.Load<Texture2D>("disk"), 
                new Vector2(viewport.Width / 2, 0), Vector2.Zero, 0f, 0f, .5f, 
                Color.White, world, PhysicsSprite.PhysicsSpriteBodyType.Circle, false);
            discSprite.body.Position = new Vector2(viewport.Width / 2, 
                discSprite.scale * discSprite.texture.Height / 2) / PhysicsSprite.METERTOPIXELS;
            discSprite.body.Restitution = .25f;
            discSprite.body.OnCollision += diskCollision;
            for (int i = 0; i < COLUMNS; i++)
            {
                // Dividers sit 64.28 px apart, from x = 79.28 (i = 0) to 400.68 (i = 5), centered
                // 55 px above the bottom, which gives seven bins.
                dividerSprites.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("divider"),
                    new Vector2((64.28f * (i + 1)) + 15, viewport.Height - 15 - 40), Vector2.Zero, 
                    0f, 0f, 1f, Color.White, world, PhysicsSprite.PhysicsSpriteBodyType.Rectangle, true));
            }
            for (int i = 0; i < ROWS; i++)
            {
                // Even rows hold six pegs lined up over the dividers, and odd rows hold seven pegs
                // offset by half a spacing, so the rows stagger. Row y is 64.28*(i+2), e.g. 128.56
                // px for the first row.
                if (i % 2 == 0)
                {
                    for (int j = 0; j < COLUMNS; j++)
                    {
                        pegSprites.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("peg"),
                            new Vector2((64.28f * (j + 1)) + 15, 64.28f * (i + 2)),
                            Vector2.Zero, 0f, 0f, .1f, Color.White, world, 
                            PhysicsSprite.PhysicsSpriteBodyType.Circle, true));
                    }
                }
                else
                {
                    for (int j = 0; j < COLUMNS + 1; j++)
                    {
                        pegSprites.Add(new PhysicsSprite(Game.Content.Load<Texture2D>("peg"),
                            new Vector2((64.28f * j) + 15 + (64.28f / 2), 64.28f * (i + 2)),
                            Vector2.Zero, 0f, 0f, .1f, Color.White, world, 
                            PhysicsSprite.PhysicsSpriteBodyType.Circle, true));
                        // The outermost pegs of odd rows are pushed 7.5 px further out, so j = 0
                        // moves from 47.14 to 39.64 px and j = 6 from 432.82 to 440.32 px; the
                        // sprite picks up the body's position on its next Update.
                        if (j == 0)
                        {
                            pegSprites[pegSprites.Count - 1].body.Position -= (15f / 2) * Vector2.UnitX / PhysicsSprite.METERTOPIXELS;
                        }
                        else if (j == COLUMNS)
                        {
                            pegSprites[pegSprites.Count - 1].body.Position += (15f / 2) * Vector2.UnitX / PhysicsSprite.METERTOPIXELS;
                        }

                    }
                }
            }
            cursorSprite = new UserSprite(Game.Content.Load<Texture2D>("cursor"), 
                new Vector2(-100, -100), 0.4f, Color.White);
            spriteFont = Game.Content.Load<SpriteFont>("messagefont");
            spriteFont.DefaultCharacter = '.';
            backgroundSprite = new ComputerSprite(Game.Content.Load<Texture2D>("background"),
                new Vector2(viewport.Width / 2, viewport.Height / 2), Vector2.Zero,
                0f, 0f, 1f, Color.White);
            soundEffect = Game.Content.Load<SoundEffect>("Thud");
            buttonSprite = new ComputerSprite(Game.Content.Load<Texture2D>("blackbutton"), 
                new Vector2(-100, -100), Vector2.Zero, 0f, 0f, 1.1f, Color.White);
            base.LoadContent();
        }//method LoadContent

        public override void Update(GameTime gameTime)
        {
            GestureSample gesture = new GestureSample();
            switch (turnState)
            {
                case TurnState.Running:
                    // Step takes seconds, so elapsed milliseconds are scaled by 0.001; a 33 ms
                    // frame steps 0.033 s.
                    world.Step((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);
                    // The engine puts the disc to sleep once it comes to rest, which is the signal
                    // that the drop is over.
                    if (discSprite.body.Awake == false)
                    {
                        // Only a disc resting in the bin zone counts; one stopped higher up scores
                        // nothing, and the same drop number is replayed.
                        if (getScore())
                        {
                            drop++;
                        }
                        // drop starts at 1 and rises after each scored drop, so after the fourth
                        // it is 5; the game completes and drop is set back to 4 for display.
                        if (drop > 4)
                        {
                            turnState = TurnState.Completed;
                            drop--;
                            buttonSprite.position = new Vector2(viewport.Width / 2, viewport.Height / 2);
                            // The button rectangle is its scaled texture centered on the button
                            // position, matching how Draw centers the sprite on its origin.
                            buttonRectangle.Location = new Point((int)(buttonSprite.position.X - ( buttonSprite.scale * buttonSprite.texture.Width / 2)),
                                (int)(buttonSprite.position.Y - (buttonSprite.scale * buttonSprite.texture.Height / 2)));
                            buttonRectangle.Width = (int)(buttonSprite.scale * buttonSprite.texture.Width);
                            buttonRectangle.Height = (int)(buttonSprite.scale * buttonSprite.texture.Height);
                        }
                        else
                        {
                            turnState = TurnState.Aiming;
                            discSprite.body.Position = new Vector2(viewport.Width / 2, 
                                discSprite.scale * discSprite.texture.Height / 2) / PhysicsSprite.METERTOPIXELS;
                            discSprite.body.Rotation = 0;
                        }
                        // Gestures queued during the drop are discarded so they cannot move or
                        // launch the next disc.
                        while (TouchPanel.IsGestureAvailable)
                        {
                            TouchPanel.ReadGesture();
                        }
                    }
                    break;
                case TurnState.Aiming:
                    if (TouchPanel.IsGestureAvailable)
                    {
                        gesture = TouchPanel.ReadGesture();
                        switch (gesture.GestureType)
                        {
                            case GestureType.HorizontalDrag:
                                // Drag x becomes the disc's center, clamped so the disc stays
                                // between the side walls, with the left border's scaled width as
                                // the wall thickness on both sides. Only x changes; the disc keeps
                                // its height.
                                if (gesture.Position.X - (discSprite.scale * 
                                    discSprite.texture.Width / 2) < borders[0].scale * borders[0].texture.Width)
                                {
                                    Vector2 value = new Vector2(borders[0].scale * borders[0].texture.Width +
                                        (discSprite.scale * discSprite.texture.Width / 2), 0);
                                    value /= PhysicsSprite.METERTOPIXELS;
                                    discSprite.body.Position = new Vector2(value.X, discSprite.body.Position.Y);
                                }
                                else if (gesture.Position.X + (discSprite.scale * discSprite.texture.Width / 2)
                                    > viewport.Width - borders[0].scale * borders[0].texture.Width)
                                {
                                    Vector2 value = new Vector2(viewport.Width - borders[0].scale * borders[0].texture.Width -
                                        (discSprite.scale * discSprite.texture.Width / 2), 0);
                                    value /= PhysicsSprite.METERTOPIXELS;
                                    discSprite.body.Position = new Vector2(value.X, discSprite.body.Position.Y);
                                }
                                else
                                {
                                    discSprite.body.Position = new Vector2(gesture.Position.X / PhysicsSprite.METERTOPIXELS,
                                        discSprite.body.Position.Y);
                                }
                                break;
                            case GestureType.Flick:
                                // An angle between 45 and 135 degrees means a mostly downward
                                // flick, since screen y grows downward; a delta of (0, 500) gives
                                // 90 degrees. Other flicks are ignored.
                                Vector2 v = Vector2.Normalize(gesture.Delta);
                                if (Math.Atan2(v.Y, v.X) > Math.PI / 4 && Math.Atan2(v.Y, v.X) < 3 * Math.PI / 4) //downward flick
                                {
                                    // The linear impulse is the flick delta over 100, so (0, 500)
                                    // pushes with (0, 5); the angular impulse is the flick's angle
                                    // in radians, about 1.57 for a straight-down flick.
                                    v = gesture.Delta / 100f;
                                    discSprite.body.ApplyLinearImpulse(ref v);
                                    v = gesture.Delta;
                                    discSprite.body.ApplyAngularImpulse((float)Math.Atan2(v.Y,v.X));
                                    // The world is only stepped while Running, which is why the
                                    // disc hangs still during aiming.
                                    turnState = TurnState.Running;
                                }
                                break;
                        }
                    }
                    break;
                case TurnState.Completed:
                    // The button is hit-tested with mouse state rather than gestures; a press
                    // inside its rectangle restarts the game.
                    MouseState mouseState = Mouse.GetState();
                    if (mouseState.LeftButton == ButtonState.Pressed)
                    {
                        if (buttonRectangle.Contains(new Point(Mouse.GetState().X, Mouse.GetState().Y)))
                        {
                            reset();
                        }
                    }
                    break;
            }
            // Sprites update every frame in every turn state, so physics sprites keep copying
            // their body positions even while a drag moves the disc body directly.
            foreach(PhysicsSprite border in borders)
            {
                border.Update(gameTime);
            }
            foreach (PhysicsSprite divider in dividerSprites)
            {
                divider.Update(gameTime);
            }
            foreach (PhysicsSprite pegSprite in pegSprites)
            {
                pegSprite.Update(gameTime);
            }
            discSprite.Update(gameTime);
            cursorSprite.Update(gameTime);
            backgroundSprite.Update(gameTime);
            buttonSprite.Update(gameTime);
            base.Update(gameTime);
        }//method Update

        public override void Draw(GameTime gameTime)
        {
            // Drawn back to front; the button and its label stay at (-100, -100), off screen,
            // until the game completes.
            spriteBatch.Begin();
            backgroundSprite.Draw(spriteBatch);
            cursorSprite.Draw(spriteBatch);
            // The score uses thousands separators, so 1500 shows as 1,500; the text starts just
            // right of the left wall.
            spriteBatch.DrawString(spriteFont, "Score: " + score.ToString("#,##0") + 
                "\nDrop: " + drop.ToString(), new Vector2(borders[0].scale * borders[0].texture.Width, 0),
                Color.Black);
            discSprite.Draw(spriteBatch);
            buttonSprite.Draw(spriteBatch);
            spriteBatch.DrawString(spriteFont, "play again", buttonSprite.position - 
                spriteFont.MeasureString("play again") / 2, Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Moves the disc to a pixel position, converted to meters, and wakes the disc so a
        /// sleeping body is simulated again.
        /// </summary>
        public static void setDiscLocation(Vector2 position)
        {
            discSprite.body.Position = position / PhysicsSprite.METERTOPIXELS;
            if (discSprite.body.Awake == false)
                discSprite.body.Awake = true;
        }

        private bool getScore()
        {
            // The disc counts as landed only if its center is within one divider height of the
            // screen bottom.
            if (discSprite.position.Y < viewport.Height - dividerSprites[0].scale * dividerSprites[0].texture.Height)
            {
                return false;
            }
            else
            {
                // Bins pay 100, 500, 0, 1000, 0, 500, 100 from left to right. The first divider
                // whose x exceeds the disc's x picks the bin, and anything past the last divider
                // falls in the rightmost bin.
                if (discSprite.position.X < dividerSprites[0].position.X)
                {
                    score += 100;
                    return true;
                }
                else if (discSprite.position.X < dividerSprites[1].position.X)
                {
                    score += 500;
                    return true;
                }
                else if (discSprite.position.X < dividerSprites[2].position.X)
                {
                    score += 0;
                    return true;
                }
                else if (discSprite.position.X < dividerSprites[3].position.X)
                {
                    score += 1000;
                    return true;
                }
                else if (discSprite.position.X < dividerSprites[4].position.X)
                {
                    score += 0;
                    return true;
                }
                else if (discSprite.position.X < dividerSprites[5].position.X)
                {
                    score += 500;
                    return true;
                }
                else
                {
                    score += 100;
                    return true;
                }

            }

        }

        public bool diskCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // The sound plays only when it is enabled on the load screen and the other body
            // differs from the last one hit.
            if (((Plinko)(this.Game)).loadScreenManager.soundOn == true && fixtureB.Body.BodyId != lastCollisionBodyID)
            {
                soundEffect.Play();
                lastCollisionBodyID = fixtureB.Body.BodyId;
            }
            // Returning true lets the contact go ahead, so the disc still bounces.
            return true;
        }

        /// <summary>
        /// Restores a fresh game: score 0, drop 1, the disc upright at top center, and the button
        /// parked off screen. Queued gestures are dropped so they cannot act on the new aim.
        /// </summary>
        public void reset()
        {
            lastCollisionBodyID = 500;
            score = 0;
            drop = 1;
            turnState = TurnState.Aiming;
            discSprite.body.Position = new Vector2(viewport.Width / 2,
                                discSprite.scale * discSprite.texture.Height / 2) / PhysicsSprite.METERTOPIXELS;
            discSprite.body.Rotation = 0;
            buttonSprite.position = new Vector2(-100f, -100f);
            while (TouchPanel.IsGestureAvailable)
            {
                TouchPanel.ReadGesture();
            }
        }
        
    }
}
