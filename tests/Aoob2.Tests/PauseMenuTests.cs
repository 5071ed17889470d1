/*
 * Opens the pause menu over the Park level before each test: back to a fresh main menu, Start,
 * Park, 60 frames, then P and 30 frames. Dispose runs first in the constructor and again after
 * each test, so every test begins and ends with both volume levels at Mid and the game not paused.
 * Tests check the menu's entries, the pause state of the round, the level's volumes and the ways
 * back to the level or the main menu.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    [Collection("Game")]
    public class PauseMenuTests : IDisposable
    {
        readonly GameFixture game;

        public PauseMenuTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            // Called here too, so a test starts from Mid levels and an unpaused game even when the
            // test before it left them changed.
            Dispose();
            game.Choose("Start");
            game.Choose("Park");
            game.Frames(60);
            // P opens the pause menu over the gameplay screen.
            game.Press(Keys.P);
            game.Frames(30);
        }

        /// <summary>
        /// Leaves the game as the program starts it: the volume levels, kept from one level to the
        /// next, at Mid, and not paused (ToMainMenu removes the pause menu without closing it, and
        /// a paused game holds back the chopper that drops the players in).
        /// </summary>
        public void Dispose()
        {
            game.Run(() => { G.musicLevel = G.SoundLevel.Mid; G.soundLevel = G.SoundLevel.Mid; G.gamePaused = false; });
        }

        [Fact]
        public void StartPausesTheLevelAndResumeOrCancelGoesBackToIt()
        {
            Assert.Equal(new[] { "Purchase Game", "Resume Game", "How to Play", "Controls", "Music : Mid", "SFX : Mid", "Quit Game" },
                GameFixture.Entries(game.Top));
            // Pausing also disables the round component; resuming enables it again.
            Assert.True(game.Run(() => G.gamePaused && !G.round.Enabled));
            game.Choose("Resume Game");
            Assert.IsType<GameplayScreen>(game.Top);
            Assert.True(game.Run(() => !G.gamePaused && G.round.Enabled));
            // Back opens the pause menu again, and B cancels it back to the level.
            game.Press(Keys.Back);
            game.Frames(30);
            Assert.IsType<PauseMenuScreen>(game.Top);
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<GameplayScreen>(game.Top);
            Assert.True(game.Run(() => !G.gamePaused && G.round.Enabled));
        }

        [Fact]
        public void HowToPlayAndControlsOpenOverThePauseMenuAndCloseBackToIt()
        {
            game.Choose("How to Play");
            Assert.IsType<HowToPlayScreen>(game.Top);
            game.Press(Keys.A);
            game.Frames(30);
            game.Choose("Controls");
            Assert.IsType<ControlsViewScreen>(game.Top);
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<PauseMenuScreen>(game.Top);
        }

        [Fact]
        public void MusicAndSfxCycleAndSetTheLevelsVolumes()
        {
            game.Choose("Music : Mid");
            game.Choose("Music : High");
            game.Choose("SFX : Mid");
            // The volume entries sit at indexes 4 and 5 of this menu.
            Assert.Equal("Music : Off", GameFixture.Entries(game.Top)[4]);
            Assert.Equal("SFX : High", GameFixture.Entries(game.Top)[5]);
            // The level's own AudioManager, taken from G.world inside a frame.
            AudioManager audio = game.Run(() => G.world.AudioManager);
            Assert.Equal(0f, GameFixture.Field<float>(audio, "musicVolume"));
            Assert.Equal(1f, GameFixture.Field<float>(audio, "soundVolume"));
            game.Choose("Music : Off");
            game.Choose("SFX : High");
            // Off goes on to Low, volume 0.1; SFX High goes to Off, volume 0.
            Assert.Equal("Music : Low", GameFixture.Entries(game.Top)[4]);
            Assert.Equal(0f, GameFixture.Field<float>(audio, "soundVolume"));
            Assert.Equal(0.1f, GameFixture.Field<float>(audio, "musicVolume"));
        }

        [Fact]
        public void QuitGameAsksAndGoesThroughLoadingToTheMainMenu()
        {
            game.Choose("Quit Game");
            Assert.Equal("Are you sure?", GameFixture.Message(game.Top));
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<PauseMenuScreen>(game.Top);
            game.Choose("Quit Game");
            game.Press(Keys.A);
            // Right after confirming, the loading screen is on top; 60 frames later only the main
            // menu is left.
            Assert.IsType<LoadingScreen>(game.Top);
            game.Frames(60);
            Assert.IsType<MainMenuScreen>(game.Top);
            Assert.Single(game.Run(() => G.screenManager.GetScreens()));
        }

        [Fact]
        public void PurchasingWithNoSignedInProfileAsksForOne()
        {
            game.Choose("Purchase Game");
            Assert.Equal("Use a signed in profile to purchase?", GameFixture.Message(game.Top));
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<PauseMenuScreen>(game.Top);
        }
    }
}
