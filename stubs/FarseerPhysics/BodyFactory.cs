// Stand-in for Farseer Physics Engine 3 (XNA), which no registry serves: BodyFactory, with only
// what Plinko calls. Sizes and positions are in metres, the position at the body's centre.
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            return new Body(world, radius, Vector2.Zero, density, position);
        }

        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position)
        {
            // Rectangles get no mass here, unlike Farseer.
            return new Body(world, 0, new Vector2(width, height) / 2, density, position);
        }
    }
}
