/*
 * Base for every drawable sprite in the game: holds position, motion, rotation, scale, tint and
 * texture, and can step through a sprite sheet laid out as rows by columns. Subclasses override
 * Update to move the sprite and then call the base Update, which only advances animation; Draw
 * renders the current frame rectangle around an origin at the frame's center. A sprite stays
 * Active until a limited animation runs out of cycles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Plinko
{
    public abstract class Sprite
    {
        #region Private and Protected Members
        /// <summary>
        /// Milliseconds each animation frame stays on screen before the next one.
        /// </summary>
        private const int ANIMATIONTIME = 30;
        private Vector2 _Position;
        private Vector2 _Direction;
        private float _Speed;
        private Texture2D _Texture;
        private float _Rotation;
        private float _Scale;
        private Vector2 _Origin;
        private Color _Color;
        /// <summary>
        /// Within this class only the animation countdown sets this to Inactive; isAlive reads it.
        /// </summary>
        private State _State;

        private bool _Animated;
        private int _AnimationRows;
        private int _AnimationColumns;
        private int _AnimationTimer;
        private Rectangle _AnimationRect;
        private int _AnimationWidth;
        private int _AnimationHeight;
        private int _AnimationNumber;
        private int _AnimationCycles;
        #endregion

        public enum State { Active, Inactive }

        //constructer if the sprite is animated
        public Sprite(Texture2D texture, Vector2 position, Vector2 direction, float speed,
            float rotation, float scale, Color color, bool animated, int rows, int columns, int animationCycles)
        {
            _Texture = texture;
            _Position = position;
            _Direction = direction;
            _Speed = speed;
            _Rotation = rotation;
            _Scale = scale;
            _State = State.Active;
            _Color = color;
            _Animated = animated;
            _AnimationRows = rows;
            _AnimationColumns = columns;
            _AnimationCycles = animationCycles;
            if (animated == false)
            {
                // An origin at the texture's center makes position the sprite's center and makes
                // rotation and scale pivot about it; integer division drops half a pixel on odd
                // sizes.
                _Origin = new Vector2(texture.Width / 2, texture.Height / 2);
                _AnimationRect = new Rectangle(0, 0, texture.Width, texture.Height);
            }
            else
            {
                // Each frame is an equal cell of the sheet, e.g. a 256x128 sheet with 2 rows and 4
                // columns gives 64x64 frames; rows and columns must be nonzero on this path.
                _AnimationWidth = texture.Width / columns;
                _AnimationHeight = texture.Height / rows;
                _Origin = new Vector2(_AnimationWidth / 2, _AnimationHeight / 2);
                _AnimationNumber = 0;
                _AnimationTimer = ANIMATIONTIME;
                _AnimationRect = new Rectangle(0, 0, _AnimationWidth, _AnimationHeight);
            }
        }//constructer if the sprite is animated

        //alternative constructer if the sprite isn't animated
        public Sprite(Texture2D texture, Vector2 position, Vector2 direction, float speed,
            float rotation, float scale, Color color) : this(texture, position, direction, speed,
            rotation, scale, color, false, 0, 0, 0) { }

        public virtual void Update(GameTime gameTime)
        {

            if (_Animated == true)
            {
                // Counts down by the last frame's elapsed milliseconds; only one frame advances
                // per call, and leftover time is discarded when the timer is reloaded.
                _AnimationTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (_AnimationTimer <= 0)
                {
                    _AnimationTimer = ANIMATIONTIME;
                    _AnimationNumber++;

                    // After the last cell, wrap to frame 0 and count one finished cycle; -1 means
                    // loop forever, otherwise reaching zero marks the sprite Inactive.
                    if (_AnimationNumber == _AnimationRows * _AnimationColumns)
                    {
                        _AnimationNumber = 0;
                        if (_AnimationCycles != -1)
                        {
                            _AnimationCycles--;
                            if (_AnimationCycles == 0)
                            {
                                _State = State.Inactive;
                            }
                        }
                    }
                    // Frames are read row by row: with 4 columns, frame 5 sits at column 5 % 4 =
                    // 1, row 5 / 4 = 1.
                    _AnimationRect = new Rectangle((_AnimationNumber % _AnimationColumns) * _AnimationWidth,
                        (_AnimationNumber / _AnimationColumns) * _AnimationHeight,
                        _AnimationWidth,
                        _AnimationHeight);
                }
            }
        }//method Update

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // The source rectangle picks the current frame, or the whole texture when not
            // animated, drawn at layer depth 0.
            spriteBatch.Draw(_Texture, _Position, _AnimationRect, _Color, _Rotation,
                _Origin, _Scale, SpriteEffects.None, 0);
        }//method Draw

        #region Propeties
        public bool isAlive { get { return _State == State.Active; } }

        public State state
        {
            get { return _State; }
            set { _State = value; }
        }

        public Vector2 position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        public float speed
        {
            get { return _Speed; }
        }

        public Vector2 direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        public Vector2 origin
        {
            get { return _Origin; }
            set { _Origin = value; }
        }

        public float scale
        {
            get { return _Scale; }
        }

        public Color color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        public float rotation
        {
            get { return _Rotation; }
            set { _Rotation = value; }
        }

        public Texture2D texture
        {
            get { return _Texture; }
            set { _Texture = value; }
        }
        #endregion
    }
}
