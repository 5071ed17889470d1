using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    /// <summary>
    /// Vehicles, missions, camera and the fortify countdown in Park, with player one joined and
    /// standing, and no enemies unless a test brings them.
    /// </summary>
    [Collection("Game")]
    public class VehicleMissionTests
    {
        readonly GameFixture game;

        public VehicleMissionTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            Pick("Start");
            Pick("Park");
            Assert.True(Until(() => G.screenManager.GetScreens().Last() is GameplayScreen, 600));
            game.Hold(Keys.A);
            Assert.True(Until(() => G.world.ships[0].Playing));
            game.Hold();
            Assert.True(Until(() => !G.world.ships[0].Dead && Round.gameMode == Round.GameMode.combat, 1200));
            NoEnemies();
        }

        static Ship Ship { get { return G.world.ships[0]; } }

        static PlayerObject Player { get { return G.world.ships[0].playerObject; } }

        void NoEnemies()
        {
            game.Run(() =>
            {
                G.round.zombiesOnScreenAtOnce = 0;
                foreach (ZombieObject z in G.game.Components.OfType<ZombieObject>().ToList())
                    z.KillZombie();
            });
        }

        /// <summary>
        /// Puts player one at an offset from the object: to its +X side, the order the collision
        /// stand-in reports pickups in.
        /// </summary>
        void Touch(PhysicObject thing, Vector3 offset)
        {
            game.Run(() => Player.PhysicsBody.Position = thing.PhysicsBody.Position + offset);
            game.Frames(5);
        }

        /// <summary>
        /// Ends the round as a cleared wave does, with G.random seeded so that the next round's
        /// mission is known, and leaves the shop ready.
        /// </summary>
        void NextRound(int seed)
        {
            game.Run(() =>
            {
                G.random = new Random(seed);
                G.round.EndRound();
            });
            Assert.True(Until(() => G.screenManager.GetScreens().Last() is WaveClearedScreen), Screens());
            Tap(Buttons.A, Keys.A);
            Assert.True(Until(() => G.screenManager.GetScreens().Last() is ShopScreen), Screens() + Inp());
            game.Frames(5);
            Tap(Buttons.Back, Keys.Back);
            Assert.True(Until(() => G.screenManager.GetScreens().Last() is GameplayScreen), Screens() + Inp());
            NoEnemies();
        }

        string Inp() => game.Run(() => { var inp = GameFixture.Field<InputState>(G.screenManager, "input"); var cur = GameFixture.Field<GamePadState[]>(inp, "currentGamePadStates")[0]; var last = GameFixture.Field<GamePadState[]>(inp, "lastGamePadStates")[0]; return $" cur={cur.Buttons} last={last.Buttons} pad={GamePad.GetState(PlayerIndex.One).Buttons} comps={string.Join(",", G.game.Components.Where(c => !(c is PhysicObject)).Select(c => c.GetType().Name))} playing={Ship.Playing} dead={Ship.Dead}"; });

        string Screens()
        {
            return game.Run(() => string.Join(",", G.screenManager.GetScreens().Select(x => x.GetType().Name + ":" + x.ScreenState)) + " sel " + G.screenManager.GetScreens().Select(x => x is MenuScreen ? GameFixture.Selected(x) : -1).Last() + " over " + G.round?.missionOver + " active " + G.game.IsActive);
        }

        /// <summary>
        /// Runs frames until the condition holds, at most the given number.
        /// </summary>
        bool Until(Func<bool> condition, int frames = 300)
        {
            for (int i = 0; i < frames; i++)
                if (game.Run(condition))
                    return true;
            return false;
        }

        /// <summary>
        /// Selects the entry of the top menu with the d-pad and A.
        /// </summary>
        void Pick(string entry)
        {
            GameScreen menu = game.Top;
            string diag = "";
            for (int i = 0; i < 10 && GameFixture.Entries(menu)[GameFixture.Selected(menu)] != entry; i++)
            {
                diag += " down@" + GameFixture.Selected(menu);
                Tap(Buttons.DPadDown, Keys.NumPad2);
            }
            diag += " A@" + GameFixture.Selected(menu) + "/" + string.Join("|", GameFixture.Entries(menu));
            Hold(Buttons.A, Keys.A);
            diag += game.Run(() => { var inp = GameFixture.Field<InputState>(G.screenManager, "input"); var cur = GameFixture.Field<GamePadState[]>(inp, "currentGamePadStates")[0]; var last = GameFixture.Field<GamePadState[]>(inp, "lastGamePadStates")[0]; return $" cur={cur.IsButtonDown(Buttons.A)} last={last.IsButtonDown(Buttons.A)} top={G.screenManager.GetScreens().Last().GetType().Name} active={G.game.IsActive}"; });
            game.Hold();
            Assert.True(Until(() => !Pad.IsButtonDown(Buttons.A), 60));
            Assert.True(Until(() => G.screenManager.GetScreens().Last() != menu), Screens() + diag);
        }

        public class Watch : GameComponent
        {
            public string log = "";
            public Watch(Game g) : base(g) { UpdateOrder = int.MaxValue - 1; }
            public override void Update(GameTime t)
            {
                var sh = G.world.ships[0];
                var cur = GameFixture.Field<GamePadState>(sh, "currentGamePadState"); var last = GameFixture.Field<GamePadState>(sh, "lastGamePadState");
                log += $"\n pad={GamePad.GetState(PlayerIndex.One).Buttons} cur={cur.Buttons} last={last.Buttons} carrying={sh.playerObject.carrying} dropped={sh.playerObject.droppedAnObject} screens={string.Join(",", G.screenManager.GetScreens().Select(x => x.GetType().Name + ":" + x.ScreenState + ":" + GameFixture.Field<bool>(x, "otherScreenHasFocus")))} act={Game.IsActive} t={t.ElapsedGameTime.TotalMilliseconds} slow={t.IsRunningSlowly}";
            }
        }

        static GamePadState Pad { get { return GamePad.GetState(PlayerIndex.One); } }

        /// <summary>
        /// Holds the pad keys (instead of any held before) until the game reads the button down:
        /// the game reads the pad once per frame drawn, which can be many updates apart.
        /// </summary>
        void Hold(Buttons seen, params Keys[] keys)
        {
            game.Hold(keys);
            Assert.True(Until(() => Pad.IsButtonDown(seen), 60));
        }

        /// <summary>
        /// One press: held until the game reads the button down, then let go until it reads it up.
        /// </summary>
        void Tap(Buttons button, params Keys[] keys)
        {
            Hold(button, keys);
            game.Hold();
            Assert.True(Until(() => !Pad.IsButtonDown(button), 60));
        }

        /// <summary>
        /// Holds or lets go of a key of the keyboard itself (the game reads C, W, S and numpad
        /// + and - from it).
        /// </summary>
        static void Key(Keys key, bool down)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (down)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        [Fact]
        public void YEntersTheTruckTheTriggersAndStickDriveItXBrakesAndYLeaves()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            Touch(truck, new Vector3(0, 1, 3.5f));
            Tap(Buttons.Y, Keys.Y);
            Assert.True(game.Run(() => Ship.drivingVehicle && truck.occupied && Ship.GetStance() == (int)G.WeaponStance.driving));

            Vector3 start = game.Run(() => truck.PhysicsBody.Position);
            Hold(Buttons.RightTrigger, Keys.O);
            game.Frames(60);
            Assert.True(game.Run(() => truck.PhysicsBody.Position.X - start.X) > 3f);
            Hold(Buttons.LeftThumbstickRight, Keys.O, Keys.H);
            game.Frames(40);
            Assert.True(game.Run(() => truck.PhysicsBody.Orientation.Right.Z) > 0.2f);
            float speed = game.Run(() => truck.PhysicsBody.Velocity.Length());
            Hold(Buttons.X, Keys.X);
            game.Frames(30);
            Assert.True(game.Run(() => truck.PhysicsBody.Velocity.Length()) < speed / 2, Screens() + game.Run(() => " keys " + string.Join(",", Keyboard.GetState().GetPressedKeys()) + $" speed {speed} now {truck.PhysicsBody.Velocity.Length()} hb {truck.Car.HBrake} drv {Ship.drivingVehicle}"));

            Tap(Buttons.Y, Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle || truck.occupied));
            Assert.True(game.Run(() => Player.PhysicsBody == Player.refToOriginalBody && Player.PhysicsBody.IsBodyEnabled));
        }

        [Fact]
        public void OnlyAnUprightFreeCarWithinFourUnitsIsEnteredAndAFlippedOneIsRighted()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            Touch(truck, new Vector3(0, 1, 5f));
            Tap(Buttons.Y, Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle));

            game.Run(() => truck.occupied = true);
            Touch(truck, new Vector3(0, 1, 3.5f));
            Tap(Buttons.Y, Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle));

            game.Run(() =>
            {
                truck.occupied = false;
                truck.PhysicsBody.MoveTo(truck.PhysicsBody.Position + 2 * Vector3.Up, Matrix.CreateRotationX(MathHelper.Pi));
            });
            game.Frames(60);
            Touch(truck, new Vector3(0, -1, 3.5f));
            Tap(Buttons.Y, Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle));
            game.Frames(120);
            Assert.True(game.Run(() => truck.PhysicsBody.Orientation.Up.Y) > 0.5f);
        }

        [Fact]
        public void AZombieTheDriverRunsIntoCountsItsHitsForTheDriver()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            Touch(truck, new Vector3(0, 1, 3.5f));
            Tap(Buttons.Y, Keys.Y);
            ZombieObject zombie = game.Run(() =>
            {
                ZombieObject z = new RaptorObject(0, G.game, G.raptorModels[0], new Vector3(1.5f, 2f, 1.5f), Matrix.Identity, truck.PhysicsBody.Position + new Vector3(8, 0.5f, 0));
                G.game.Components.Add(z);
                return z;
            });
            Assert.Equal(-1, game.Run(() => zombie.LastHitByPlayer));
            Hold(Buttons.RightTrigger, Keys.O);
            game.Frames(60);
            game.Hold();
            Assert.Equal(0, game.Run(() => zombie.LastHitByPlayer));
        }

        [Fact]
        public void MedicalSuppliesDeliveredToTheHospitalLeaveAFirstAidKitThatHeals()
        {
            NextRound(5);
            MissionObject supplies = game.Run(() => G.game.Components.OfType<MissionObject>().Single());
            Assert.True(game.Run(() => G.Beacons.Contains(supplies) && !G.round.missionOver));

            Touch(supplies, new Vector3(0.9f, 0.6f, 0));
            Assert.True(game.Run(() => Player.carrying));
            game.Run(() => Player.PhysicsBody.Position = new Vector3(29, 1, 85));
            game.Frames(5);
            Assert.False(game.Run(() => Player.carrying || G.game.Components.Contains(supplies) || G.Beacons.Contains(supplies)));

            FirstAidKit kit = game.Run(() => G.game.Components.OfType<FirstAidKit>().Single());
            game.Frames(60);
            game.Run(() => Ship.life = 5000);
            Touch(kit, new Vector3(0.9f, 0.6f, 0));
            Assert.Equal(10000f, game.Run(() => Ship.life));
            Assert.False(game.Run(() => G.game.Components.Contains(kit)));
        }

        [Fact]
        public void DPadAndWSZoomCTogglesOutlinesNumpadSetsTheShadowBiasAndTheStickClicksGoFirstPerson()
        {
            Tap(Buttons.DPadDown, Keys.NumPad2);
            Tap(Buttons.DPadDown, Keys.NumPad2);
            Tap(Buttons.DPadUp, Keys.NumPad8);
            Assert.Equal(1 / 0.75f, game.Run(() => G.camera.zoom), 4);
            Tap(Buttons.DPadUp, Keys.NumPad8);
            Tap(Buttons.DPadUp, Keys.NumPad8);
            Assert.Equal(1f, game.Run(() => G.camera.zoom), 4);

            float far = game.Run(() => G.camera.offset.Length());
            game.Run(() => Key(Keys.S, true));
            game.Frames(10);
            game.Run(() => Key(Keys.S, false));
            Assert.True(game.Run(() => G.camera.offset.Length()) > far * 1.15f);
            game.Run(() => Key(Keys.W, true));
            game.Frames(20);
            game.Run(() => Key(Keys.W, false));
            Assert.True(game.Run(() => G.camera.offset.Length()) < far);

            game.Run(() => Key(Keys.C, true));
            game.Frames(3);
            game.Run(() => Key(Keys.C, false));
            Assert.True(game.Run(() => G.debugDrawer.Enabled));
            game.Run(() => Key(Keys.C, true));
            game.Frames(3);
            game.Run(() => Key(Keys.C, false));
            Assert.False(game.Run(() => G.debugDrawer.Enabled));

            float bias = game.Run(() => G.shadowMap.DepthBias);
            game.Run(() => Key(Keys.Add, true));
            game.Frames(10);
            game.Run(() => Key(Keys.Add, false));
            Assert.True(game.Run(() => G.shadowMap.DepthBias) > bias + 0.005f);
            game.Run(() => Key(Keys.Subtract, true));
            game.Frames(30);
            game.Run(() => Key(Keys.Subtract, false));
            Assert.True(0f == game.Run(() => G.shadowMap.DepthBias), Screens() + game.Run(() => " keys " + string.Join(",", Keyboard.GetState().GetPressedKeys()) + " bias " + G.shadowMap.DepthBias));

            Hold(Buttons.LeftStick, Keys.V, Keys.U);
            Tap(Buttons.RightStick, Keys.V, Keys.U, Keys.M);
            Assert.True(game.Run(() => G.firstPerson && Round.gameMode == Round.GameMode.fpsCombat));
            Hold(Buttons.RightTrigger, Keys.O);
            Assert.True(Until(() => G.game.Components.OfType<BulletObject>().Any(), 30));
            game.Hold();
            Hold(Buttons.LeftStick, Keys.V, Keys.U);
            Tap(Buttons.RightStick, Keys.V, Keys.U, Keys.M);
            Assert.False(game.Run(() => G.firstPerson || Round.gameMode != Round.GameMode.combat));
        }

        [Fact]
        public void YSkipsMostOfTheFortifyCountdown()
        {
            NextRound(0);
            Assert.True(game.Run(() => Round.gameMode == Round.GameMode.construction && G.game.Components.Contains(G.round)));
            Tap(Buttons.Y, Keys.Y);
            Assert.True(game.Run(() => GameFixture.Field<int>(G.round, "ticks")) >= 165);
            game.Frames(20);
            Assert.True(game.Run(() => Round.gameMode == Round.GameMode.combat && !G.game.Components.Contains(G.round)));
        }
    }
}
