/*
 * Sprite placed by its caller rather than by its own motion: direction and speed are fixed at
 * zero, rotation starts at zero, and Update does nothing beyond the base animation step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Plinko
{
    public class UserSprite : Sprite
    {

        private ButtonState _ButtonState;

        public UserSprite(Texture2D texture, Vector2 position, float scale, Color color,
            bool animated, int rows, int columns, int animationCycles) : base(texture, position, 
            Vector2.Zero, 0f, 0f, scale, color, animated, rows, columns, animationCycles) { }

        public UserSprite(Texture2D texture, Vector2 position, float scale, Color color) : 
            base(texture, position, Vector2.Zero, 0f, 0f, 
            scale, color, false, 0, 0, 0) { }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }//method Update
    }
}
