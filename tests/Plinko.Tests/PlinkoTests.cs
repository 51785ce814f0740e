/*
 * Each test builds a fresh Player, which clears or seeds file.dat in isolated storage and runs
 * five frames. It then drives the game with clicks, drags and Back presses, and checks what the
 * game and its SpriteManager hold. SoundSetting reads file.dat back from the store Player writes
 * to, so a test can check what the sound button saved.
 */
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Xunit;

namespace Plinko.Tests
{
    public class PlinkoTests
    {
        private static string SoundSetting()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            // A missing file.dat comes back as null, which tells "never saved" apart from "False".
            if (!store.FileExists("file.dat"))
                return null;
            // Trimming drops any trailing line break, so a saved "False" compares equal to the
            // literal.
            using (StreamReader reader = new StreamReader(store.OpenFile("file.dat", FileMode.Open)))
                return reader.ReadToEnd().Trim();
        }

        [Fact]
        public void StartScreenComesUpWithTheSavedSoundSetting()
        {
            Player player = new Player("False");
            Assert.Equal(Plinko.GameState.Start, player.Game.gameState);
            Assert.True(player.Game.loadScreenManager.Visible);
            Assert.False(player.Game.spriteManager.Visible);
            Assert.False(player.Game.loadScreenManager.soundOn);

            // A value other than "False" still turns sound on, and the test expects file.dat to be
            // gone afterwards.
            player = new Player("loud");
            Assert.True(player.Game.loadScreenManager.soundOn);
            Assert.Null(SoundSetting());
        }

        [Fact]
        public void SoundButtonTurnsSoundOffAndOnAndSavesIt()
        {
            Player player = new Player();
            // On the start screen (240, 400) is the sound button: each click flips soundOn and
            // rewrites file.dat with "True" or "False".
            player.Click(240, 400);
            Assert.False(player.Game.loadScreenManager.soundOn);
            Assert.Equal("False", SoundSetting());
            player.Click(240, 400);
            Assert.True(player.Game.loadScreenManager.soundOn);
            Assert.Equal("True", SoundSetting());
        }

        [Fact]
        public void StartButtonStartsTheGame()
        {
            Player player = new Player();
            player.Start();
            Assert.Equal(Plinko.GameState.Running, player.Game.gameState);
            Assert.True(player.Game.spriteManager.Enabled);
            Assert.Equal(0, player.Get<int>("score"));
            Assert.Equal(1, player.Get<int>("drop"));
            Assert.Equal(new Vector2(240, 24), player.Disc);
        }

        [Fact]
        public void DraggingSidewaysAimsTheDiscWithinTheBorders()
        {
            Player player = new Player();
            player.Start();
            player.Drag(-40, 0, 6);
            // However far the drag goes left, the disc stops at x = 15 + 24 = 39, and it stays at
            // y = 24 while aiming.
            Assert.Equal(15 + 24, player.Disc.X, 3);
            player.Drag(20, 0, 3);
            Assert.InRange(player.Disc.X, 280, 310);
            Assert.Equal(24, player.Disc.Y, 3);
        }

        [Fact]
        public void DownwardFlickLaunchesTheDiscAndItsCollisionsThud()
        {
            Player player = new Player();
            player.Start();
            // An upward drag does not launch: ten frames later the turn is still Aiming and the
            // disc is still at y = 24.
            player.Drag(0, -20, 3);
            player.Frames(10);
            Assert.Equal("Aiming", player.Get<object>("turnState").ToString());
            Assert.Equal(24, player.Disc.Y, 3);

            player.Drag(0, 60, 3);
            Assert.Equal("Running", player.Get<object>("turnState").ToString());
            player.FramesUntil(() =>
            {
                // Every frame of the fall keeps the disc inside the borders, with one pixel of
                // leeway on each side.
                Assert.InRange(player.Disc.X, 15 + 24 - 1, 480 - 15 - 24 + 1);
                Assert.InRange(player.Disc.Y, 24 - 1, 800 - 15 - 24 + 1);
                return player.Get<object>("turnState").ToString() == "Aiming";
            });
            Assert.Equal(new Vector2(240, 24), player.Disc);
            Assert.NotEqual(500, player.Get<int>("lastCollisionBodyID"));

            // With sound off, the test expects lastCollisionBodyID to reach 500 within sixty
            // frames of a gentle launch, where with sound on it did not.
            player.Game.loadScreenManager.soundOn = false;
            player.Game.spriteManager.reset();
            player.Drag(0, 20, 3);
            player.Frames(60);
            Assert.True(player.Disc.Y > 100);
            Assert.Equal(500, player.Get<int>("lastCollisionBodyID"));
        }

        [Fact]
        public void BackLeavesTheGameForTheStartScreenThenExits()
        {
            Player player = new Player();
            bool exiting = false;
            player.Game.Exiting += (sender, e) => exiting = true;
            player.Start();
            // The first Back from a running game returns to the start screen; only a second Back,
            // from there, makes the game exit.
            player.PressBack();
            Assert.Equal(Plinko.GameState.Start, player.Game.gameState);
            Assert.True(player.Game.loadScreenManager.Visible);
            Assert.False(exiting);
            player.PressBack();
            Assert.True(exiting);
        }

        [Fact]
        public void DiscAtRestInASlotScoresItsPoints()
        {
            Player player = new Player();
            player.Start();
            player.DropInto(240);
            // The slot at x = 240 scores 1000 and the one at x = 45 adds 100, giving 1100; each
            // drop raises the counter by one.
            Assert.Equal(1000, player.Get<int>("score"));
            Assert.Equal(2, player.Get<int>("drop"));
            Assert.Equal(new Vector2(240, 24), player.Disc);
            player.DropInto(45);
            Assert.Equal(1100, player.Get<int>("score"));
            Assert.Equal(3, player.Get<int>("drop"));
        }

        [Fact]
        public void PlayAgainAfterFourDropsStartsANewGame()
        {
            Player player = new Player();
            player.Start();
            for (int i = 0; i < 4; i++)
                player.DropInto(240);
            Assert.Equal("Completed", player.Get<object>("turnState").ToString());
            Assert.Equal(4000, player.Get<int>("score"));
            // After the fourth drop the turn is Completed, and a click at (240, 400) starts a new
            // game with score 0 and drop 1.
            player.Click(240, 400);
            Assert.Equal(0, player.Get<int>("score"));
            Assert.Equal(1, player.Get<int>("drop"));
            Assert.Equal("Aiming", player.Get<object>("turnState").ToString());
        }
    }
}
