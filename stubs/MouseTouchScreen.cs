// Stand-in for the phone's touch screen, which a desktop lacks: the mouse's left button is one
// finger, handed pressed, moved and released to MonoGame's own gesture recogniser through its
// internal TouchPanel.AddEvent, which DesktopGL never calls.
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Plinko
{
    public class MouseTouchScreen : GameComponent
    {
        private static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent",
            BindingFlags.Static | BindingFlags.NonPublic, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);
        private bool pressed;
        private Vector2 lastPosition;

        public MouseTouchScreen(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            MouseState mouseState = Mouse.GetState();
            Vector2 position = new Vector2(mouseState.X, mouseState.Y);
            bool down = mouseState.LeftButton == ButtonState.Pressed;
            if (down && !pressed)
                touch(TouchLocationState.Pressed, position);
            else if (down && position != lastPosition)
                touch(TouchLocationState.Moved, position);
            else if (!down && pressed)
                touch(TouchLocationState.Released, position);
            pressed = down;
            lastPosition = position;
            base.Update(gameTime);
        }

        private static void touch(TouchLocationState state, Vector2 position)
        {
            // Always finger 1, so unlike a phone's screen, two touches never arrive at once.
            addEvent.Invoke(null, new object[] { 1, state, position });
        }
    }
}
