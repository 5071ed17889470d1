/*
 * Takes the shared game as it finds it, with no set-up of its own, and checks that the main menu
 * is on top and lists these seven entries in this order.
 */
using Xunit;

namespace Aoob2.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheGameStartsOnTheMainMenu()
        {
            GameScreen top = game.Top;
            Assert.IsType<MainMenuScreen>(top);
            Assert.Equal(new[] { "Purchase Game", "Start", "Options", "How to Play", "Controls", "About", "Exit" },
                GameFixture.Entries(top));
        }
    }
}
