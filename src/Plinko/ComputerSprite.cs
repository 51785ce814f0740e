/*
 * Sprite that moves itself in a straight line and otherwise relies on the base class for animation
 * and drawing; the two constructors differ only in animation setup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plinko
{
    public class ComputerSprite : Sprite
    {

        public ComputerSprite(Texture2D texture, Vector2 position, Vector2 direction, float speed,
            float rotation, float scale, Color color)
            : base(texture, position, direction, speed, rotation, scale, color, false, 0, 0, 0) { }

        public ComputerSprite(Texture2D texture, Vector2 position, Vector2 direction, float speed,
            float rotation, float scale, Color color, bool animated, int rows, int columns, int animationCycles)
            : base(texture, position, direction, speed, rotation, scale, color,
            animated, rows, columns, animationCycles) { }

        public override void Update(GameTime gameTime)
        {
            // The step is per call, not scaled by elapsed time, so speed is in pixels per update.
            position += direction * speed;
            base.Update(gameTime);
        }//method Update

    }
}
