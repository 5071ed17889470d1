using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    [Collection("Game")]
    public class LevelTests
    {
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            game.Choose("Start");
            game.Choose("Park");
            game.Frames(60);
        }

        [Fact]
        public void ParkLoadsThroughTheLoadingScreenAndStartsRoundOne()
        {
            Assert.IsType<GameplayScreen>(game.Top);
            Assert.Equal(1, game.Run(() => G.round.RoundNumber));
            game.Frames(300);
        }
    }
}
