using System;
using System.Linq;
using System.Reflection;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    /// <summary>
    /// Gameplay that rests on the physics: Park loaded from the menus with no enemies spawning,
    /// player one joined with A and standing still after the drop-off.
    /// </summary>
    [Collection("Game")]
    public class PhysicsTests
    {
        readonly GameFixture game;

        public PhysicsTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            game.Run(() => G.random = new Random(4));
            game.Choose("Start");
            game.Choose("Park");
            game.Frames(60);
            game.Run(() => G.round.zombiesOnScreenAtOnce = 0);
            game.Press(Keys.A);
            Assert.True(game.Until(() => Round.gameMode == Round.GameMode.combat && Player.IsBodyEnabled
                && Player.CollisionSkin.Collisions.Count > 0 && Player.Velocity.Length() < 0.1f, 1200), "player one never came to rest");
        }

        static Body Player
        {
            get { return G.world.ships[0].playerObject.PhysicsBody; }
        }

        [Fact]
        public void ThePistolShotHitsARaptorDamagingItAndScoringForItsOwner()
        {
            ZombieObject raptor = game.Run(() =>
            {
                ZombieObject z = new RaptorObject(0, G.game, G.raptorModels[0], new Vector3(1.5f, 2, 1.5f), Matrix.Identity, Player.Position + 12 * Vector3.Right);
                G.game.Components.Add(z);
                return z;
            });
            game.Frames(10);
            game.Press(Keys.L);
            game.Frames(20);
            Assert.True(game.Run(() => GameFixture.Field<int>(raptor, "damage")) > 0);
            Assert.True(game.Run(() => G.world.ships[0].PlayerScore) > 0);
        }

        [Fact]
        public void APlayerOnTheGroundJumpsAndCannotJumpAgainInTheAir()
        {
            float up = 0;
            game.HoldThen(new[] { Keys.A }, () => up = Player.Velocity.Y);
            // Impulse 85 on the 7.84 mass of the player's box: about 10.8 up.
            Assert.InRange(up, 9.5f, 11f);
            game.Frames(3);
            float falling = game.Run(() => Player.Velocity.Y);
            game.HoldThen(new[] { Keys.A }, () => up = Player.Velocity.Y);
            Assert.True(up < falling);
        }

        [Fact]
        public void ABoughtCrateIsCarriedAndDroppedFallsLandsAndUnpacksIntoATurret()
        {
            // Open ground, clear of the block beside the drop-off point.
            game.Run(() => Player.Position = new Vector3(10, 1, 10));
            game.Frames(10);
            // As the shop leaves it: at the buyer's side, picked up on touch.
            game.Run(() => new CrateObject(G.game, G.crateModel, Vector3.One, Matrix.Identity, Player.Position + Vector3.One, null, 0, 0));
            game.Frames(5);
            Assert.True(game.Run(() => G.world.ships[0].playerObject.carrying));
            game.Press(Keys.X);
            TurretObject turret = null;
            for (int i = 0; turret == null && i < 300; i++)
                turret = game.Run(() => G.game.Components.OfType<TurretObject>().FirstOrDefault());
            Assert.NotNull(turret);
            // The crate came to rest on the ground (its centre 0.45 up) and the stand sits 0.75 higher.
            Assert.InRange(game.Run(() => turret.PhysicsBody.Position.Y), 1.1f, 1.3f);
        }

        [Fact]
        public void AFirstAidKitFallingOnAWoundedPlayerHealsHim()
        {
            game.Run(() =>
            {
                G.world.ships[0].life = 5000;
                G.game.Components.Add(new FirstAidKit(G.game, G.firstAidKitModel, new Vector3(1, .5f, 1), Player.Position + 3 * Vector3.Up));
            });
            game.Frames(90);
            Assert.Equal(10000f, game.Run(() => G.world.ships[0].life));
        }

        [Fact]
        public void TheTruckDrivesForwardUnderTheThrottleAndTurnsLeftUnderTheStick()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            game.Run(() => Player.Position = truck.PhysicsBody.Position + new Vector3(0, 1, 3));
            game.Frames(10);
            game.Press(Keys.Y);
            Assert.True(game.Run(() => truck.occupied));
            Vector3 start = game.Run(() => truck.PhysicsBody.Position);
            game.Hold(Keys.O);
            game.Frames(60);
            Vector3 moved = game.Run(() => truck.PhysicsBody.Position) - start;
            Assert.True(moved.X > 3 && Math.Abs(moved.Z) < 0.5f, moved.ToString());
            // The game runs on between the test's steps, so wait for the heading to swing 30
            // degrees either way; the chassis faces +X and the driver's left is -Z.
            game.Hold(Keys.O, Keys.F);
            Vector3 heading = Vector3.UnitX;
            float steer = 0;
            for (int i = 0; Math.Abs(heading.Z) < 0.5f && i < 300; i++)
                heading = game.Run(() =>
                {
                    steer = truck.Car.Wheels[0].SteerAngle;
                    return truck.PhysicsBody.Orientation.Right;
                });
            game.Hold();
            Assert.True(heading.Z < -0.5f, heading.ToString());
            Assert.True(steer > 20);
        }

        [Fact]
        public void TheCollisionViewOutlinesThePlayersBoxWhereItStands()
        {
            // As the C key leaves it.
            game.Run(() => typeof(Camera).GetField("toggleDebugDrawer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(G.camera, true));
            game.Frames(10);
            VertexPositionColor[] outline = game.Run(() => GameFixture.Field<VertexPositionColor[]>(G.world.ships[0].playerObject, "wf"));
            Vector3 centre = game.Run(() => Player.Position);
            Assert.NotEmpty(outline);
            Assert.All(outline, v => Assert.InRange(Vector3.Distance(v.Position, centre), 1.2f, 1.5f));
        }
    }
}
