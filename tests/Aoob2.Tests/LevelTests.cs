/*
 * Drives the Park level through the shared game fixture, one scenario per test. Before each test
 * the constructor goes back to a fresh main menu, picks Start and then Park, waits for the
 * gameplay screen and 60 more frames, and then seeds G.random so the random choices that follow
 * repeat on every run. Tests press keys on the pad and read or set game state inside frames
 * through Run and Until. JoinAndLand and AssertBackOnTheMainMenuWithTheLevelGone are the shared
 * steps; One is read only inside those frames.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    /// <summary>
    /// Shares the one fixture game with the other classes of the collection, so every test starts
    /// from whatever screen the previous one left.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            StartPark();
            // Seeded inside a frame and after the level has loaded, so the draws made while
            // loading do not shift the sequence the test sees.
            game.Run(() => G.random = new Random(1));
        }

        void StartPark()
        {
            game.Choose("Start");
            game.Choose("Park");
            // Until's result is not checked here; after 1200 frames without the gameplay screen
            // the setup goes on and the test's own assertions fail.
            game.Until(() => G.screenManager.GetScreens().Last() is GameplayScreen, 1200);
            game.Frames(60);
        }

        static Ship One
        {
            // Read again on every use, so it follows G.world when a level is loaded again.
            get { return G.world.ships[0]; }
        }

        /// <summary>
        /// Joins player one with A and waits for the drop-off chopper to set the body down.
        /// </summary>
        void JoinAndLand()
        {
            game.Press(Keys.A);
            // The ship counts as Dead until the chopper has set the body down; 60 more frames let
            // it settle.
            game.Until(() => !One.Dead, 1200);
            game.Frames(60);
        }

        [Fact]
        public void ParkLoadsWithTheTruckMusicRoundOneAndFourFreeSlots()
        {
            Assert.IsType<GameplayScreen>(game.Top);
            game.Run(() =>
            {
                Assert.Equal(1, G.round.RoundNumber);
                Assert.Single(G.carObjects);
                // The level's music instance is a private field of the world's AudioManager.
                Assert.Equal(SoundState.Playing, GameFixture.Field<SoundEffectInstance>(G.world.AudioManager, "music").State);
                // The HUD's "Press A to Join" slots.
                Assert.All(G.world.ships, s => Assert.True(!s.Playing && s.lives > 0));
            });
        }

        [Fact]
        public void JoinedPlayerMovesAimsFiresAndJumps()
        {
            JoinAndLand();
            game.Run(() =>
            {
                // The HUD's name, score, health bar, hearts (one a spare life) and pistol icon.
                Assert.Equal("Player ", One.GamerTag);
                Assert.Equal(0, One.PlayerScore);
                Assert.Equal(2f, One.healthBar.fillWidth.X);
                Assert.Equal(64, GameFixture.Field<Rectangle>(One.healthBar, "heartSource").Width);
                Assert.Equal(new Rectangle(128, 0, 64, 64), One.Weapon());
            });
            // X of the body before and after H is held for 30 frames; it must grow by more than
            // one unit.
            Vector3 start = game.Run(() => One.playerObject.PhysicsBody.Position);
            game.Hold(Keys.H);
            game.Frames(30);
            game.Hold();
            Assert.True(game.Run(() => One.playerObject.PhysicsBody.Position.X) > start.X + 1);

            // Checked in the late part of the frame L is held, so the aim and the one bullet are
            // those of that very frame; the angle is compared to three decimal places.
            game.HoldThen(new[] { Keys.L }, () =>
            {
                Assert.Equal(MathHelper.PiOver2, MathHelper.WrapAngle(One.Rotation), 3);
                Assert.Single(G.game.Components.OfType<BulletObject>());
            });
            game.Frames(30);
            // 30 frames after the shot, A makes the body rise faster than 5 units per second
            // within its own frame.
            game.HoldThen(new[] { Keys.A }, () => Assert.True(One.playerObject.PhysicsBody.Velocity.Y > 5));
        }

        [Fact]
        public void EnemiesSpawnWithinTheRoundsLimitsChaseHurtAndDieScoringForTheShooter()
        {
            // Set before joining: with 3 on screen and 5 to spawn, landing leaves 3 enemies out
            // and 5 − 3 = 2 still to spawn.
            game.Run(() =>
            {
                G.round.zombiesOnScreenAtOnce = 3;
                G.round.zombiesLeftToSpawn = 5;
            });
            JoinAndLand();
            game.Run(() =>
            {
                Assert.Equal(3, G.zombieCount);
                Assert.Equal(2, G.round.zombiesLeftToSpawn);
                Assert.All(G.game.Components.OfType<ZombieObject>(), z => Assert.True(z is RaptorObject || z is DiloObject));
            });
            // Distance from player one to the closest enemy, computed inside a frame.
            Func<float> nearest = () => G.game.Components.OfType<ZombieObject>().Min(z => Vector3.Distance(z.PhysicsBody.Position, One.playerObject.PhysicsBody.Position));
            float before = game.Run(nearest);
            // Lifts the spawn protection so contact with enemies takes life below its full 10000.
            game.Run(() => One.Safe = false);
            game.Until(() => One.life < 10000, 1200);
            Assert.True(game.Run(() => One.life) < 10000);
            // The closest enemy must have come more than 5 units nearer.
            Assert.True(game.Run(nearest) < before - 5);

            // One left to spawn after a kill: the count refills to the limit.
            game.Run(() => G.game.Components.OfType<ZombieObject>().First().KillZombie());
            game.Frames(2);
            game.Run(() =>
            {
                Assert.Equal(3, G.zombieCount);
                Assert.Equal(1, G.round.zombiesLeftToSpawn);
            });

            // Shooting one in line with the player kills it and scores.
            game.Run(() =>
            {
                // Copied to a list first, so killing does not change Components while it is being
                // enumerated.
                foreach (ZombieObject z in G.game.Components.OfType<ZombieObject>().ToList())
                    z.KillZombie();
                G.SpawnZombie(One.playerObject.PhysicsBody.Position + new Vector3(10, 0, 0));
            });
            game.Hold(Keys.L);
            // L stays held until the enemy is dead or 1200 frames pass.
            game.Until(() => G.zombieCount <= 0, 1200);
            game.Hold();
            game.Run(() =>
            {
                Assert.Equal(0, G.zombieCount);
                Assert.True(One.PlayerScore > 0);
            });
        }

        [Fact]
        public void DiloVomitsAndEveryThirdRoundAtMostOneRexSpawns()
        {
            JoinAndLand();
            game.Run(() =>
            {
                // Round 3 is a third round; the 100 left to spawn keep the limit from stopping the
                // 24 spawns.
                G.round.zombiesLeftToSpawn = 100;
                G.round.RoundNumber = 3;
                for (int i = 0; i < 24; i++)
                    G.SpawnZombie(new Vector3(30 + 5 * (i % 6), 0, 30 + 5 * (i / 6)));
                Assert.Single(G.game.Components.OfType<RexObject>());
                Assert.Contains(G.game.Components.OfType<ZombieObject>(), z => z is DiloObject);
                // Four units from the player is near enough for the vomit to take.
                G.game.Components.OfType<DiloObject>().First().PhysicsBody.Position = One.playerObject.PhysicsBody.Position + new Vector3(4, 0, 0);
            });
            // The game calls Vomit at random; it takes when the target is near and the dilo grounded.
            Func<bool> vomit = () => G.game.Components.OfType<VomitObject>().Any();
            // Up to 120 frames; in each one Vomit is called only while the dilo's currentFrame is
            // below 12.
            for (int i = 0; i < 120 && !game.Run(vomit); i++)
                game.Run(() =>
                {
                    DiloObject dilo = G.game.Components.OfType<DiloObject>().First();
                    if (GameFixture.Field<int>(dilo, "currentFrame") < 12)
                        dilo.Vomit();
                });
            Assert.True(game.Run(vomit));
        }

        [Fact]
        public void ADeadPlayerIsBroughtBackByTheChopperUntilTheLivesRunOut()
        {
            JoinAndLand();
            game.Run(() =>
            {
                // Still within the protection of a fresh spawn.
                Assert.False(One.Damage(20000));
                One.Safe = false;
                // Without protection the same damage kills; the ship stays in play with 4 lives
                // and its body leaves G.playerObjects.
                Assert.True(One.Damage(20000));
                Assert.True(One.Dead && One.Playing);
                Assert.Equal(4, One.lives);
                Assert.DoesNotContain(One.playerObject, G.playerObjects);
            });
            // The chopper may take up to 1800 frames to bring the body back with full life.
            game.Until(() => !One.Dead, 1800);
            game.Run(() =>
            {
                Assert.Contains(One.playerObject, G.playerObjects);
                Assert.Equal(10000, One.life);
                // One life left, so this death ends the game for player one with 0 lives.
                One.lives = 1;
                One.Safe = false;
                One.Damage(20000);
                // The HUD's "Game Over".
                Assert.False(One.Playing);
                Assert.Equal(0, One.lives);
            });
            // With nobody playing, A on a pad with no lives goes back to the main menu.
            game.Press(Keys.A);
            game.Frames(90);
            AssertBackOnTheMainMenuWithTheLevelGone();
        }

        [Fact]
        public void QuitFromThePauseMenuUnloadsTheLevelAndParkStartsAgain()
        {
            // Quit while the drop-off chopper is still bringing player one in.
            game.Press(Keys.A);
            game.Press(Keys.P);
            game.Choose("Quit Game");
            game.Press(Keys.A);
            // Waits up to 600 frames for the main menu.
            game.Until(() => G.screenManager.GetScreens().Last() is MainMenuScreen, 600);
            game.Frames(30);
            AssertBackOnTheMainMenuWithTheLevelGone();
            // Checked again after 600 more frames, so nothing left running, such as the chopper,
            // brings the level back.
            game.Frames(600);
            AssertBackOnTheMainMenuWithTheLevelGone();

            StartPark();
            JoinAndLand();
            Assert.True(game.Run(() => One.Playing && !One.Dead));
        }

        void AssertBackOnTheMainMenuWithTheLevelGone()
        {
            game.Run(() =>
            {
                Assert.Single(G.screenManager.GetScreens());
                Assert.IsType<MainMenuScreen>(G.screenManager.GetScreens()[0]);
                // The component types a level adds; quitting must remove every one.
                Assert.Empty(G.game.Components.Where(c => c is PhysicObject || c is Round || c is Camera || c is Brachio || c is DropOffChopper || c is ParticleSystem));
                Assert.Empty(G.playerObjects);
            });
        }

        [Fact]
        public void HoldingBLeavesAndTheEnemiesTurnToWhoIsLeft()
        {
            // A second player, on pad four, comes in with player one.
            game.Run(() => G.world.ships[3].JoinGame("Player "));
            JoinAndLand();
            // B held for 150 frames ends player one's play, with 4 lives left.
            game.Hold(Keys.B);
            game.Frames(150);
            game.Hold();
            game.Run(() =>
            {
                Assert.False(One.Playing);
                Assert.Equal(4, One.lives);
                // Every enemy targets ship 3, the one still playing.
                Assert.All(G.game.Components.OfType<ZombieObject>(), z => Assert.Equal(3, z.target));
            });
        }

        [Fact]
        public void RoundEndsWhenItsEnemiesAreGoneThenMissionCompleteShopAndNextRound()
        {
            JoinAndLand();
            game.Run(() =>
            {
                // Nothing left to spawn and no enemy alive: the round ends.
                G.round.zombiesLeftToSpawn = 0;
                foreach (ZombieObject z in G.game.Components.OfType<ZombieObject>().ToList())
                    z.KillZombie();
            });
            game.Frames(130);
            // 130 frames bring the cleared screen, with the round number already at 2.
            Assert.IsType<WaveClearedScreen>(game.Top);
            Assert.Equal(2, game.Run(() => G.round.RoundNumber));
            game.Press(Keys.A);
            game.Frames(30);
            Assert.IsType<ShopScreen>(game.Top);
            // Back: ready; with everyone ready the shop closes and round 2 counts down, then spawns.
            game.Press(Keys.Back);
            game.Frames(30);
            Assert.IsType<GameplayScreen>(game.Top);
            // The round component is back in the game, so the next round's countdown runs.
            Assert.True(game.Run(() => G.game.Components.Contains(G.round)));
            game.Frames(200);
            // 200 frames cover the countdown and the first spawns.
            Assert.True(game.Run(() => G.zombieCount > 0));
        }
    }
}
