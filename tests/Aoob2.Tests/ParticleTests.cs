using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    /// <summary>
    /// The particle systems of a level, as GameplayScreen creates them. The structure particles
    /// (1 s, up to 2 s with their duration randomness, 100 at most) are emitted by nothing in the
    /// level, so the tests alone fill them.
    /// </summary>
    [Collection("Game")]
    public class ParticleTests
    {
        readonly GameFixture game;

        public ParticleTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            game.Choose("Start");
            game.Choose("Park");
            game.Frames(60);
        }

        static GameTime Seconds(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void FiringAnAk47GivesMuzzleFireAndSmoke()
        {
            // Round one lets the players fortify for 3 s before the fight.
            game.Press(Keys.A);
            Assert.True(game.Until(() => !G.world.ships[0].Dead && Round.gameMode == Round.GameMode.combat, 1500));
            game.Run(() => G.world.ships[0].PickUpWeapon(G.weaponChoices.ak47));
            Assert.Equal(0, game.Run(() => G.fireParticles.count + G.smokeParticles.count));
            game.Hold(Keys.L);
            game.Frames(30);
            game.Hold();
            Assert.True(game.Run(() => G.fireParticles.count > 0 && G.smokeParticles.count > 0));
        }

        [Fact]
        public void ParticlesRetireAfterTheirLongestLifeAndAFullRingDropsNewOnes()
        {
            ParticleSystem structure = game.Run(() => G.structureParticles);
            game.Run(() =>
            {
                structure.AddParticle(Vector3.Zero, Vector3.Zero);
                structure.Update(Seconds(1.5));
                for (int i = 0; i < 150; i++)
                    structure.AddParticle(Vector3.Up, Vector3.Zero);
                Assert.Equal(100, structure.count);
                // The first is 2.1 s old: its slot takes the next particle, past the ring's end.
                structure.Update(Seconds(0.6));
                Assert.Equal(99, structure.count);
                structure.AddParticle(Vector3.Up, Vector3.Zero);
                Assert.Equal(100, structure.count);
            });
            // Drawn in two parts, across the ring's end.
            game.Frames(5);
            game.Run(() => structure.Update(Seconds(2.1)));
            Assert.Equal(0, game.Run(() => structure.count));
        }

        [Fact]
        public void AnEmitterAddsParticlesEvenlyAlongThePathMoved()
        {
            game.Run(() =>
            {
                ParticleEmitter emitter = new ParticleEmitter(G.structureParticles, 4, Vector3.Zero);
                emitter.Update(Seconds(1), new Vector3(4, 0, 0));
                emitter.Update(Seconds(1), new Vector3(8, 0, 0));
                ParticleVertex[] vertices = GameFixture.Field<ParticleVertex[]>(G.structureParticles, "vertices");
                Assert.Equal(7, G.structureParticles.count);
                for (int i = 0; i < 7; i++)
                    Assert.Equal(i + 1, vertices[i * 4].Position.X);
            });
        }
    }
}
