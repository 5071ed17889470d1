/*
 * Drives the main menu and the screens it opens through the pad, each test starting from a fresh
 * main menu made by the constructor. Selection, entry texts and message-box text are read by
 * reflection from the screens. The exit test reads and then clears the Game's private exit fields
 * inside the same frame, so the shared game keeps running for the tests after it.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
        }

        [Fact]
        public void TheSelectionMovesAndWrapsAroundAtBothEnds()
        {
            game.Press(Keys.NumPad8);
            // Up from the first entry wraps to the last, index 6; down from it wraps back to 0.
            Assert.Equal(6, GameFixture.Selected(game.Top));
            game.Press(Keys.NumPad2);
            Assert.Equal(0, GameFixture.Selected(game.Top));
            game.Press(Keys.NumPad2);
            Assert.Equal(1, GameFixture.Selected(game.Top));
        }

        [Fact]
        public void ExitAsksFirstAndDecliningReturnsToTheMenu()
        {
            game.Choose("Exit");
            Assert.Equal("Exit?", GameFixture.Message(game.Top));
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<MainMenuScreen>(game.Top);
            // Declining leaves the game's exit flag unset.
            Assert.False(ShouldExit());
        }

        [Fact]
        public void CancelOnTheMainMenuAsksExitAndAcceptingClosesTheProgram()
        {
            game.Press(Keys.B);
            game.Frames(30);
            Assert.Equal("Exit?", GameFixture.Message(game.Top));
            bool exiting = false;
            // Checked in the late part of the frame A is held, after the message box has acted and
            // before that frame ends.
            game.HoldThen(new[] { Keys.A }, () =>
            {
                exiting = ShouldExit();
                // The run goes on for the other tests.
                typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Game, false);
                // Cleared along with _shouldExit, so the frames after this one are drawn as
                // before.
                typeof(Game).GetField("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Game, false);
            });
            Assert.True(exiting);
        }

        bool ShouldExit()
        {
            // A private field of the Game class, read by reflection.
            return (bool)typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Game);
        }

        [Fact]
        public void PurchasingWithNoSignedInProfileAsksForOne()
        {
            game.Choose("Purchase Game");
            Assert.Equal("Use a signed in profile to purchase?", GameFixture.Message(game.Top));
            game.Press(Keys.B);
            game.Frames(30);
            game.Choose("Start");
            game.Choose("Purchase Game");
            // After a visit to the level select, the same entry asks with a message that has no
            // question mark.
            Assert.Equal("Use a signed in profile to purchase", GameFixture.Message(game.Top));
        }

        [Fact]
        public void OptionsCycleTheVolumesAndSetThem()
        {
            game.Choose("Options");
            Assert.Equal(new[] { "Music : Mid", "SFX : Mid" }, GameFixture.Entries(game.Top));
            // Choose matches the entry's current text, so each call names the text the previous
            // press left: Mid goes to High, then Off.
            game.Choose("Music : Mid");
            game.Choose("Music : High");
            Assert.Equal("Music : Off", GameFixture.Entries(game.Top)[0]);
            game.Choose("SFX : Mid");
            Assert.Equal("SFX : High", GameFixture.Entries(game.Top)[1]);
            AudioManager audio = game.Game.audioManager;
            // Off sets volume 0 and High sets 1.
            Assert.Equal(0f, GameFixture.Field<float>(audio, "musicVolume"));
            Assert.Equal(1f, GameFixture.Field<float>(audio, "soundVolume"));
            game.Choose("Music : Off");
            game.Choose("Music : Low");
            game.Choose("SFX : High");
            game.Choose("SFX : Off");
            // Off goes to Low, then Mid; High goes to Off, then Low.
            Assert.Equal(new[] { "Music : Mid", "SFX : Low" }, GameFixture.Entries(game.Top));
            // Mid sets 0.5 and Low sets 0.1.
            Assert.Equal(0.5f, GameFixture.Field<float>(audio, "musicVolume"));
            Assert.Equal(0.1f, GameFixture.Field<float>(audio, "soundVolume"));
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Theory]
        [InlineData("How to Play", typeof(HowToPlayScreen))]
        [InlineData("Controls", typeof(ControlsViewScreen))]
        [InlineData("About", typeof(AboutScreen))]
        public void ThePicturePagesCloseOnSelectAndOnCancel(string entry, System.Type page)
        {
            game.Choose(entry);
            Assert.IsType(page, game.Top);
            // A closes the page first; the second pass opens it again and closes it with B.
            game.Press(Keys.A);
            game.Frames(30);
            Assert.IsType<MainMenuScreen>(game.Top);
            game.Choose(entry);
            game.Press(Keys.B);
            game.Frames(30);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void QuitGameOnTheControlsPageAsksAndReturnsToANewMainMenu()
        {
            game.Choose("Controls");
            game.Choose("Quit Game");
            Assert.Equal("Are you sure?", GameFixture.Message(game.Top));
            game.Press(Keys.A);
            game.Frames(60);
            Assert.IsType<MainMenuScreen>(game.Top);
            // Confirming leaves only the new main menu on the screen stack.
            Assert.Single(game.Run(() => G.screenManager.GetScreens()));
        }

        [Fact]
        public void BackOnTheLevelSelectReturnsToAMainMenu()
        {
            game.Choose("Start");
            Assert.Equal(new[] { "Purchase Game", "Park", "Back" }, GameFixture.Entries(game.Top));
            game.Choose("Back");
            Assert.IsType<MainMenuScreen>(game.Top);
        }
    }
}
