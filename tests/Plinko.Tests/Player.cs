using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plinko.Tests
{
    /// <summary>
    /// Plays the game as Program.cs sets it up, frame by frame, with the mouse moved by xdotool.
    /// The game is never disposed: MonoGame's sound, once shut down, does not start again in the process.
    /// </summary>
    public class Player
    {
        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport("libSDL2-2.0.so.0")]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        public readonly Plinko Game;
        //the body of Game.Run's loop that takes SDL's events, which RunOneFrame leaves out
        private readonly Action handleEvents;
        private IntPtr controller;

        //soundSetting: what file.dat holds at the start; null: no file.dat
        public Player(string soundSetting = null)
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            store.DeleteFile("file.dat");
            if (soundSetting != null)
            {
                using (StreamWriter writer = new StreamWriter(store.CreateFile("file.dat")))
                    writer.WriteLine(soundSetting);
            }
            Game = new Plinko();
            Game.Components.Add(new MouseTouchScreen(Game));
            // This reaches into MonoGame's private Platform field and its SdlRunLoop method by
            // name. Renaming either in MonoGame makes this throw here, before any test runs.
            handleEvents = (Action)Delegate.CreateDelegate(typeof(Action),
                typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game), "SdlRunLoop");
            // The first frame initialises the game and loads its content. The rest let the start
            // screen come up before a test looks at it.
            Frames(5);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Events go first so that a mouse change made by xdotool is in SDL's state when
                // this frame's update reads it.
                handleEvents();
                Game.RunOneFrame();
            }
        }

        //runs frames until the condition holds, for at most ten seconds of game time
        public void FramesUntil(Func<bool> condition)
        {
            // 600 frames is ten seconds at 60 frames a second. If the condition never holds, this
            // returns quietly, so callers must assert afterwards.
            for (int i = 0; i < 600 && !condition(); i++)
                Frames(1);
        }

        public void Mouse(string arguments)
        {
            Process.Start("xdotool", arguments).WaitForExit();
            // Two frames let SDL pick up the event and MouseTouchScreen turn it into a touch.
            Frames(2);
        }

        public void Click(int x, int y)
        {
            Mouse("mousemove " + x + " " + y + " mousedown 1");
            // Press and release are sent in separate calls so that some frames see the button
            // down. MouseTouchScreen samples once per update, so a press and release between two
            // updates would be missed.
            Mouse("mouseup 1");
        }

        //drags the finger from (240, 400) in steps of (dx, dy), one step a frame
        public void Drag(int dx, int dy, int steps)
        {
            Mouse("mousemove 240 400 mousedown 1");
            for (int i = 0; i < steps; i++)
                Mouse("mousemove_relative -- " + dx + " " + dy);
            Mouse("mouseup 1");
        }

        //presses Back on a virtual game controller for a few frames
        public void PressBack()
        {
            if (controller == IntPtr.Zero)
            {
                // The controller is attached once per Player and reused. The frames let the game
                // see the new device before the first press.
                controller = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
                Frames(2);
            }
            SDL_JoystickSetVirtualButton(controller, 4, 1);
            // The button is held over several frames so an update sees it down. It is released for
            // two more frames so the next press counts as a new one.
            Frames(3);
            SDL_JoystickSetVirtualButton(controller, 4, 0);
            Frames(2);
        }

        public void Start()
        {
            Click(240, 200);
        }

        //launches the disc, then puts it over a slot and lets it come to rest
        public void DropInto(float slotX)
        {
            int drop = Get<int>("drop");
            Drag(0, 10, 5);
            SpriteManager.setDiscLocation(new Vector2(slotX, 740));
            // The drop count changes when a drop scores, except on the last drop, which ends the
            // game instead. So Completed ends the wait too.
            FramesUntil(() => Get<int>("drop") != drop || Get<object>("turnState").ToString() == "Completed");
        }

        public Vector2 Disc
        {
            // The body is in metres, so this converts it to screen pixels.
            get { return Get<PhysicsSprite>("discSprite").body.Position * PhysicsSprite.METERTOPIXELS; }
        }

        //a private field of the SpriteManager
        public T Get<T>(string field)
        {
            // Static is included so static fields can be read too. A misspelt name gives a null
            // FieldInfo and a NullReferenceException.
            return (T)typeof(SpriteManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .GetValue(Game.spriteManager);
        }
    }
}
