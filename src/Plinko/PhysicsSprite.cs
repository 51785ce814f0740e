/*
 * Ties a sprite to a Farseer physics body: the constructor builds a circle or rectangle body sized
 * from the scaled texture, and each Update copies the body's position and rotation back onto the
 * sprite so drawing follows the simulation. Pixels and meters are converted with a fixed ratio of
 * 64 pixels per meter.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;

namespace Plinko
{
    public class PhysicsSprite : Sprite
    {
        #region COMMENT
        /*convert to and from meters and pixels is 64
         */
        #endregion
        public const int METERTOPIXELS = 64;

        private Body _Body;
        private World _World;
        private PhysicsSpriteBodyType _PhysicsSpriteBodyType;
        private bool _IsStatic;

        public enum PhysicsSpriteBodyType { Rectangle, Circle }

        public PhysicsSprite(Texture2D texture, Vector2 position, Vector2 direction, float speed, 
            float rotation, float scale, Color color, World world, PhysicsSpriteBodyType bodyType, bool isStatic) :
            base(texture, position, direction, speed, rotation, scale, color)
        {
            _PhysicsSpriteBodyType = bodyType;
            _World = world;
            _IsStatic = isStatic;
            if (bodyType == PhysicsSpriteBodyType.Circle)
            {
                // The radius is half the scaled texture width in meters; a 64-pixel-wide texture
                // at scale 0.5 gives 64*0.5/128 = 0.25 m. Density is 1.
                _Body = BodyFactory.CreateCircle(world, scale * texture.Width / (2 * METERTOPIXELS),
                    1.0f, position / METERTOPIXELS);
            }
            else if (bodyType == PhysicsSpriteBodyType.Rectangle)
            {
                _Body = BodyFactory.CreateRectangle(world, scale * texture.Width / METERTOPIXELS,
                    scale * texture.Height / METERTOPIXELS, 1.0f, position / METERTOPIXELS);
            }
            // Static bodies stay put under simulation; otherwise the body is made dynamic so
            // gravity and impulses move it.
            if (_IsStatic == true)
            {
                _Body.IsStatic = true;
            }
            else
            {
                _Body.BodyType = BodyType.Dynamic;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Body position is in meters, so it is multiplied by 64 to get pixels.
            position = _Body.Position * METERTOPIXELS;
            rotation = _Body.Rotation;
            base.Update(gameTime);
        }

        public PhysicsSpriteBodyType physicsSpriteBodyType { get { return _PhysicsSpriteBodyType; } }
        public Body body { get { return _Body; } set { _Body = value; } }
        public World world { get { return _World; } }
    }
}
