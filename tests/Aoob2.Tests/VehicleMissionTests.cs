/*
 * Brings Park up through the menus with player one joined and alive, then checks vehicles, carried
 * objects, missions, the camera keys and the fortify countdown against the running game. Every
 * read or write of game state goes through game.Run, and time passes only through the fixture's
 * Frames, Press, Hold and Until. The constructor prepares each test the same way, and Dispose
 * returns to a main menu so the next test in the collection starts from one. Touch places player
 * one beside an object, and NextRound ends the round under a chosen seed and walks the
 * wave-cleared and shop screens back into play.
 */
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
    public class VehicleMissionTests : IDisposable
    {
        readonly GameFixture game;

        /// <summary>
        /// Runs before every test. The seed is set before Start and Park are chosen, so random
        /// choices made while the level loads repeat from run to run.
        /// </summary>
        public VehicleMissionTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            game.Run(() => G.random = new Random(4));
            game.Choose("Start");
            game.Choose("Park");
            // The join press waits for the gameplay screen to be on top; if it does not arrive
            // within the limit of 600, the test fails here rather than at a later step that would
            // be harder to read.
            Assert.True(game.Until(() => G.screenManager.GetScreens().Last() is GameplayScreen, 600));
            game.Press(Keys.A);
            // A living ship in combat mode marks player one as set down. Enemies are cleared only
            // after that, so any that spawned in the meantime are removed too.
            Assert.True(game.Until(() => !G.world.ships[0].Dead && Round.gameMode == Round.GameMode.combat, 1500));
            NoEnemies();
        }

        /// <summary>
        /// Leaves the game on a main menu, as the tests that take the game as they find it expect.
        /// </summary>
        public void Dispose()
        {
            game.ToMainMenu();
        }

        static Ship Ship { get { return G.world.ships[0]; } }

        static PlayerObject Player { get { return G.world.ships[0].playerObject; } }

        /// <summary>
        /// Holds or lets go of a key of the keyboard itself (the game reads C, W, S and numpad
        /// + and - from it).
        /// </summary>
        void Key(Keys key, bool down)
        {
            game.Run(() =>
            {
                // Reaches the private static _keys list of Keyboard by reflection and edits it in
                // place on the game's thread, so the game's own keyboard reads see the key as held
                // until it is taken out again.
                List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // List.Remove drops only the first copy, so each down must be matched by exactly
                // one up, or the key stays held into later steps and tests.
                if (down)
                    keys.Add(key);
                else
                    keys.Remove(key);
            });
        }

        void NoEnemies()
        {
            game.Run(() =>
            {
                // With the on-screen limit at 0, the round adds no enemies back after the kills
                // below.
                G.round.zombiesOnScreenAtOnce = 0;
                // ToList copies the components first, so the loop does not enumerate the live
                // collection while a kill changes it.
                foreach (ZombieObject z in G.game.Components.OfType<ZombieObject>().ToList())
                    z.KillZombie();
            });
        }

        /// <summary>
        /// Puts player one at an offset from the object.
        /// </summary>
        void Touch(PhysicObject thing, Vector3 offset)
        {
            // Carrying, delivering and entering all happen on touch, not at the moment of the
            // move, so the five frames give the physics and the touch checks time to run.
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
                // Seeding just before EndRound makes the next round's mission repeatable: seed 5
                // gives the medical supplies, seed 1 the three survivors and seed 0 the fortify
                // countdown, as the tests below expect.
                G.random = new Random(seed);
                G.round.EndRound();
            });
            Assert.True(game.Until(() => G.screenManager.GetScreens().Last() is WaveClearedScreen));
            game.Press(Keys.A);
            Assert.True(game.Until(() => G.screenManager.GetScreens().Last() is ShopScreen));
            // A few frames on the shop come before Back. Back marks player one ready, and since he
            // is the only playing ship, play resumes.
            game.Frames(5);
            game.Press(Keys.Back);
            Assert.True(game.Until(() => G.screenManager.GetScreens().Last() is GameplayScreen));
            // The new round spawns afresh, so its enemies are cleared again.
            NoEnemies();
        }

        [Fact]
        public void YEntersTheTruckTheTriggersAndStickDriveItXBrakesAndYLeaves()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            // Three and a half behind along Z and one up puts player one about 3.64 from the
            // truck's centre (the square root of 1 + 12.25), inside the reach of four that the
            // next test checks.
            Touch(truck, new Vector3(0, 1, 3.5f));
            game.Press(Keys.Y);
            // Entering sets three things together: the ship's driving flag, the car's occupied
            // flag and the driving weapon stance.
            Assert.True(game.Run(() => Ship.drivingVehicle && truck.occupied && Ship.GetStance() == (int)G.WeaponStance.driving));

            Vector3 start = game.Run(() => truck.PhysicsBody.Position);
            game.Hold(Keys.O);
            game.Frames(60);
            Assert.True(game.Run(() => truck.PhysicsBody.Position.X - start.X) > 3f);
            // With O still held, H steers. The heading is read as Orientation.Right, which starts
            // along +X and swings toward +Z in this turn.
            game.Hold(Keys.O, Keys.H);
            game.Frames(40);
            Assert.True(game.Run(() => truck.PhysicsBody.Orientation.Right.Z) > 0.2f);
            // The speed is taken at this moment; braking with X must at least halve it within 30
            // frames.
            float speed = game.Run(() => truck.PhysicsBody.Velocity.Length());
            game.Hold(Keys.X);
            game.Frames(30);
            Assert.True(game.Run(() => truck.PhysicsBody.Velocity.Length()) < speed / 2);

            game.Press(Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle || truck.occupied));
            // Leaving swaps the player back to his own saved body, checked by reference, and that
            // body must be enabled again.
            Assert.True(game.Run(() => Player.PhysicsBody == Player.refToOriginalBody && Player.PhysicsBody.IsBodyEnabled));
        }

        [Fact]
        public void OnlyAnUprightFreeCarWithinFourUnitsIsEnteredAndAFlippedOneIsRighted()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            // Five behind and one up is about 5.10 from the truck's centre, beyond the reach of
            // four, so Y does nothing.
            Touch(truck, new Vector3(0, 1, 5f));
            game.Press(Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle));

            // An occupied car is refused even within reach.
            game.Run(() => truck.occupied = true);
            Touch(truck, new Vector3(0, 1, 3.5f));
            game.Press(Keys.Y);
            Assert.False(game.Run(() => Ship.drivingVehicle));

            game.Run(() =>
            {
                truck.occupied = false;
                // MoveTo with a half turn about X sets the truck upside down. It is also raised
                // two units, so it falls clear of the ground before settling.
                truck.PhysicsBody.MoveTo(truck.PhysicsBody.Position + 2 * Vector3.Up, Matrix.CreateRotationX(MathHelper.Pi));
            });
            game.Frames(60);
            Touch(truck, new Vector3(0, -1, 3.5f));
            game.Press(Keys.Y);
            // Y beside the flipped car does not enter it. Within 120 more frames the car stands
            // upright again, with Up.Y above 0.5.
            Assert.False(game.Run(() => Ship.drivingVehicle));
            game.Frames(120);
            Assert.True(game.Run(() => truck.PhysicsBody.Orientation.Up.Y) > 0.5f);

            // Of two free cars within reach, only the one entered is taken.
            CarObject buggy = game.Run(() =>
            {
                CarObject c = new CarObject(G.game, G.carModel, G.wheelModel, true, true, 60f, 5f, 4.7f, 5f, .2f, .5f, .05f, .45f, .3f, 1, 520f, G.physicSystem.Gravity.Length(), 0, 0);
                c.Car.EnableCar();
                c.PhysicsBody.MoveTo(truck.PhysicsBody.Position + new Vector3(0, 0.5f, 6), Matrix.Identity);
                G.game.Components.Add(c);
                // The buggy goes into G.carObjects as well as the components, because the
                // assertions below count the occupied cars in that list.
                G.carObjects.Add(c);
                return c;
            });
            game.Frames(60);
            // Midway between two cars six apart, player one is three from each, so both are within
            // reach; exactly one of them must become occupied.
            game.Run(() => Player.PhysicsBody.Position = (truck.PhysicsBody.Position + buggy.PhysicsBody.Position) / 2 + Vector3.Up);
            game.Frames(5);
            game.Press(Keys.Y);
            Assert.True(game.Run(() => Ship.drivingVehicle && Ship.carObject.occupied));
            Assert.Equal(1, game.Run(() => G.carObjects.Count(c => c.occupied)));
        }

        [Fact]
        public void AZombieTheDriverRunsIntoCountsItsHitsForTheDriver()
        {
            CarObject truck = game.Run(() => G.carObjects[0]);
            Touch(truck, new Vector3(0, 1, 3.5f));
            game.Press(Keys.Y);
            ZombieObject zombie = game.Run(() =>
            {
                // The raptor is placed eight ahead along +X, the way the truck drives under the
                // throttle.
                ZombieObject z = new RaptorObject(0, G.game, G.raptorModels[0], new Vector3(1.5f, 2f, 1.5f), Matrix.Identity, truck.PhysicsBody.Position + new Vector3(8, 0.5f, 0));
                G.game.Components.Add(z);
                return z;
            });
            // -1 means no player has hit the raptor yet. After the run-over it holds 0, the index
            // of player one's ship.
            Assert.Equal(-1, game.Run(() => zombie.LastHitByPlayer));
            game.Hold(Keys.O);
            game.Frames(60);
            game.Hold();
            Assert.Equal(0, game.Run(() => zombie.LastHitByPlayer));
        }

        [Fact]
        public void WheelsCarriedToTheWreckRepairItAndTheGatlingArmsTheBuggyWhoseTurretFires()
        {
            // Single requires exactly one wreck and one gatling in the level at this point;
            // otherwise the test fails here.
            DisabledCarObject wreck = game.Run(() => G.game.Components.OfType<DisabledCarObject>().Single());
            TurretUpgradeObject gatling = game.Run(() => G.game.Components.OfType<TurretUpgradeObject>().Single());
            // Counts the wheels still shown as beacons. Carrying a wheel takes it off the beacon
            // list, and dropping it puts it back.
            Func<int> wheelBeacons = () => game.Run(() => G.Beacons.OfType<WheelUpgradeObject>().Count());
            Assert.Equal(4, wheelBeacons());
            Assert.True(game.Run(() => G.Beacons.Contains(gatling)));
            // The gatling can share a hiding spot with a wheel: it waits by the wreck.
            game.Run(() => gatling.PhysicsBody.Position = wreck.PhysicsBody.Position + new Vector3(0, 1, -6));

            // A wheel is carried from its touch, and X drops it, a beacon again. (Two wheels can
            // share a hiding spot: this one is alone, so that no other takes its place at once.)
            WheelUpgradeObject first = game.Run(() =>
            {
                List<WheelUpgradeObject> all = G.game.Components.OfType<WheelUpgradeObject>().ToList();
                // Picks a wheel with no other wheel within three units, so the change in the count
                // after the drop comes from this wheel alone.
                return all.First(w => all.All(o => o == w || (o.PhysicsBody.Position - w.PhysicsBody.Position).Length() > 3));
            });
            // Half a unit less than one to the side and a little up is the touching offset used
            // for every carried object here.
            Touch(first, new Vector3(0.9f, 0.6f, 0));
            Assert.True(game.Run(() => Player.carrying));
            Assert.Equal(3, wheelBeacons());
            game.Press(Keys.X);
            Assert.False(game.Run(() => Player.carrying));
            Assert.Equal(4, wheelBeacons());
            game.Frames(60);

            // Any wheel touched is carried: two sharing a spot deliver one by one.
            for (int left = 3; left >= 0; left--)
            {
                // First is looked up anew each time, because a delivered wheel leaves the
                // components; after the four deliveries the count goes 3, 2, 1, 0.
                WheelUpgradeObject wheel = game.Run(() => G.game.Components.OfType<WheelUpgradeObject>().First());
                Touch(wheel, new Vector3(0.9f, 0.6f, 0));
                Assert.True(game.Run(() => Player.carrying));
                // Touching the wreck with a wheel in hand delivers the wheel.
                Touch(wreck, new Vector3(0, 1, 3.5f));
                Assert.False(game.Run(() => Player.carrying));
                Assert.Equal(left, game.Run(() => G.game.Components.OfType<WheelUpgradeObject>().Count()));
            }
            // After the fourth wheel, the wreck leaves the game, a second drivable car appears in
            // G.carObjects and the mission is over.
            Assert.Equal(2, game.Run(() => G.carObjects.Count));
            Assert.False(game.Run(() => G.game.Components.Contains(wreck)));
            Assert.True(game.Run(() => G.round.missionOver));

            // Walked up to the buggy, the gatling is mounted on it.
            CarObject buggy = game.Run(() => G.carObjects[1]);
            Touch(gatling, new Vector3(0.9f, 0.6f, 0));
            // Placed five away, outside the reach for entering, player one holds T for up to 60
            // frames until the gatling leaves his hands; after that the gatling is no longer among
            // the components.
            Touch(buggy, new Vector3(0, 1, 5));
            game.Hold(Keys.T);
            game.Until(() => !Player.carrying, 60);
            game.Hold();
            Assert.False(game.Run(() => G.game.Components.Contains(gatling)));

            Touch(buggy, new Vector3(0, 1, 3.5f));
            game.Press(Keys.Y);
            Assert.True(game.Run(() => Ship.carObject == buggy));
            game.Hold(Keys.I);
            Assert.True(game.Until(() => G.game.Components.OfType<BulletObject>().Any(), 30));
            game.Hold();
        }

        [Fact]
        public void OfTwoPlayersTouchingAWheelSuppliesOrACrateAtOnceOnlyOneCarriesIt()
        {
            PlayerObject two = game.Run(() => G.world.ships[1].playerObject);
            // Player two joins directly through his ship and is given time to come down alive
            // before the cases start.
            game.Run(() => G.world.ships[1].JoinGame("Player "));
            Assert.True(game.Until(() => !G.world.ships[1].Dead, 1500));
            game.Frames(30);
            // Each maker returns something for both players to touch at once: an existing wheel
            // moved into the open, new medical supplies and a new crate, six apart along Z.
            Func<PhysicObject>[] things =
            {
                () =>
                {
                    WheelUpgradeObject wheel = G.game.Components.OfType<WheelUpgradeObject>().First();
                    wheel.PhysicsBody.Position = new Vector3(10, 1, 10);
                    return wheel;
                },
                () => new MissionObject(G.game, G.medicalSuppliesModel, Vector3.One, Matrix.Identity, new Vector3(10, 0.5f, 16), null),
                () => new CrateObject(G.game, G.crateModel, Vector3.One, Matrix.Identity, new Vector3(10, 0.5f, 22), null, 0, 0),
            };
            foreach (Func<PhysicObject> make in things)
            {
                PhysicObject thing = game.Run(make);
                game.Frames(30);
                game.Run(() =>
                {
                    // Both players are put at mirrored offsets on opposite sides in the same step,
                    // so their touches arrive in the same frames.
                    Player.PhysicsBody.Position = thing.PhysicsBody.Position + new Vector3(0.9f, 0.6f, 0);
                    two.PhysicsBody.Position = thing.PhysicsBody.Position + new Vector3(-0.9f, 0.6f, 0);
                });
                game.Frames(5);
                game.Run(() =>
                {
                    // Exclusive or: exactly one of the two carries the object, never both and
                    // never neither.
                    Assert.True(Player.carrying ^ two.carrying, thing.GetType().Name);
                    // The object is removed and both players' hands are emptied, so the next case
                    // starts with nobody carrying anything.
                    G.game.Components.Remove(thing);
                    Player.Drop();
                    two.Drop();
                });
            }
        }

        [Fact]
        public void ASurvivorTwoRaptorsReachAtOnceDiesOnce()
        {
            int alive = game.Run(() =>
            {
                // The survivor is placed eight ahead and two up, with a raptor one unit to each
                // side along Z, so both raptors reach him in the same frames.
                Vector3 at = Player.PhysicsBody.Position + new Vector3(8, 2, 0);
                G.game.Components.Add(new PersonObject(G.game, G.personModels[0], new Vector3(1, 2, 1), Matrix.Identity, at));
                foreach (float z in new[] { -1f, 1f })
                    G.game.Components.Add(new RaptorObject(0, G.game, G.raptorModels[0], new Vector3(1.5f, 2, 1.5f), Matrix.Identity, at + new Vector3(0, 1, z)));
                // The static count is read after the survivor is added. One death takes it down by
                // one; a second kill of the same survivor would take it down by two.
                return PersonObject.count;
            });
            game.Frames(5);
            game.Run(() =>
            {
                Assert.False(G.game.Components.OfType<PersonObject>().Any());
                Assert.Equal(alive - 1, PersonObject.count);
            });
        }

        [Fact]
        public void MedicalSuppliesDeliveredToTheHospitalLeaveAFirstAidKitThatHeals()
        {
            // Seed 5 makes this round's mission the medical supplies, the single MissionObject
            // found next.
            NextRound(5);
            MissionObject supplies = game.Run(() => G.game.Components.OfType<MissionObject>().Single());
            Assert.True(game.Run(() => G.Beacons.Contains(supplies) && !G.round.missionOver));

            Touch(supplies, new Vector3(0.9f, 0.6f, 0));
            Assert.True(game.Run(() => Player.carrying));
            // Carrying the supplies to this point in Park delivers them. They leave the player's
            // hands, the components and the beacons, and a first aid kit appears.
            game.Run(() => Player.PhysicsBody.Position = new Vector3(29, 1, 85));
            game.Frames(5);
            Assert.False(game.Run(() => Player.carrying || G.game.Components.Contains(supplies) || G.Beacons.Contains(supplies)));

            FirstAidKit kit = game.Run(() => G.game.Components.OfType<FirstAidKit>().Single());
            // The kit is given 60 frames to land before it is touched.
            game.Frames(60);
            game.Run(() => Ship.life = 5000);
            Touch(kit, new Vector3(0.9f, 0.6f, 0));
            // One touch brings life from 5000 back to the full 10000 and uses the kit up.
            Assert.Equal(10000f, game.Run(() => Ship.life));
            Assert.False(game.Run(() => G.game.Components.Contains(kit)));

            // Quitting the level takes the hospital goal with it.
            game.ToMainMenu();
            // Returning to the menu must also take the hospital's MissionGoal out of the
            // components.
            Assert.False(game.Run(() => G.game.Components.OfType<MissionGoal>().Any()));
        }

        [Fact]
        public void TheChopperTakesTheSurvivorsDropsAWeaponForEachAndHoldsTheRoundTillItLeaves()
        {
            // Player one's drop-off chopper, which takes any survivors and ends the mission as it
            // leaves, is gone first.
            Assert.True(game.Until(() => DropOffChopper.Count == 0, 900));
            // Seed 1 gives a round with three survivors. The wait above ensures that player one's
            // own drop-off chopper cannot take them.
            NextRound(1);
            Assert.Equal(3, game.Run(() => G.game.Components.OfType<PersonObject>().Count()));
            game.Run(() =>
            {
                // None are left to spawn, but one is allowed on screen, so the round can end once
                // its mission is done.
                G.round.zombiesLeftToSpawn = 0;
                G.round.zombiesOnScreenAtOnce = 1;
            });
            game.Press(Keys.Y);

            // Until the first pickup appears, all three survivors must still be present; none is
            // taken away ahead of the weapons.
            for (int i = 0; i < 100 && game.Run(() => !G.game.Components.OfType<PickUpObject>().Any()); i++)
            {
                Assert.True(game.Run(() => G.game.Components.OfType<PickUpObject>().Any() || G.game.Components.OfType<PersonObject>().Count() == 3));
                game.Frames(10);
            }
            // There is one weapon pickup per survivor, each a beacon, and the mission is still
            // open while the chopper remains.
            Assert.Equal(3, game.Run(() => G.Beacons.OfType<PickUpObject>().Count()));
            Assert.False(game.Run(() => G.game.Components.OfType<PersonObject>().Any() || G.round.missionOver));

            // While any helicopter remains, gameplay must stay on top. Once it has left, the
            // wave-cleared screen must follow within five frames.
            for (int i = 0; i < 100 && game.Run(() => G.game.Components.OfType<Helicopter>().Any()); i++)
            {
                Assert.True(game.Run(() => !G.game.Components.OfType<Helicopter>().Any() || G.screenManager.GetScreens().Last() is GameplayScreen));
                game.Frames(10);
            }
            game.Frames(5);
            Assert.IsType<WaveClearedScreen>(game.Top);
        }

        [Fact]
        public void DPadAndWSZoomCTogglesOutlinesNumpadSetsTheShadowBiasAndTheStickClicksGoFirstPerson()
        {
            game.Press(Keys.NumPad2);
            game.Press(Keys.NumPad2);
            game.Press(Keys.NumPad8);
            // Zoom reads 1/0.75, about 1.333, after two presses of NumPad2 and one of NumPad8, and
            // exactly 1 after two more presses of NumPad8, so the two presses back end on 1.
            Assert.Equal(1 / 0.75f, game.Run(() => G.camera.zoom), 4);
            game.Press(Keys.NumPad8);
            game.Press(Keys.NumPad8);
            Assert.Equal(1f, game.Run(() => G.camera.zoom), 4);

            float far = game.Run(() => G.camera.offset.Length());
            // The keyboard's own S, held for ten frames, moves the camera back by more than 15
            // percent. W, held for twenty frames, brings it closer than where it began.
            Key(Keys.S, true);
            game.Frames(10);
            Key(Keys.S, false);
            Assert.True(game.Run(() => G.camera.offset.Length()) > far * 1.15f);
            Key(Keys.W, true);
            game.Frames(20);
            Key(Keys.W, false);
            Assert.True(game.Run(() => G.camera.offset.Length()) < far);

            // C is held for three frames and then released, so each hold toggles the outlines
            // once.
            Key(Keys.C, true);
            game.Frames(3);
            Key(Keys.C, false);
            Assert.True(game.Run(() => G.debugDrawer.Enabled));
            Key(Keys.C, true);
            game.Frames(3);
            Key(Keys.C, false);
            Assert.False(game.Run(() => G.debugDrawer.Enabled));

            float bias = game.Run(() => G.shadowMap.DepthBias);
            // Holding Add raises the depth bias by more than 0.005 in ten frames. Thirty frames of
            // Subtract bring it to exactly 0, not below.
            Key(Keys.Add, true);
            game.Frames(10);
            Key(Keys.Add, false);
            Assert.True(game.Run(() => G.shadowMap.DepthBias) > bias + 0.005f);
            Key(Keys.Subtract, true);
            game.Frames(30);
            Key(Keys.Subtract, false);
            Assert.Equal(0f, game.Run(() => G.shadowMap.DepthBias));

            // Both stick clicks are held for a frame and then pressed again together with M. This
            // reaches first person in fpsCombat, and the same sequence again returns to
            // third-person combat.
            game.Hold(Keys.V, Keys.U);
            game.Frames(1);
            game.Press(Keys.V, Keys.U, Keys.M);
            Assert.True(game.Run(() => G.firstPerson && Round.gameMode == Round.GameMode.fpsCombat));
            // In first person, O fires, and a bullet must appear within 30 frames.
            game.Hold(Keys.O);
            Assert.True(game.Until(() => G.game.Components.OfType<BulletObject>().Any(), 30));
            game.Hold();
            game.Hold(Keys.V, Keys.U);
            game.Frames(1);
            game.Press(Keys.V, Keys.U, Keys.M);
            Assert.False(game.Run(() => G.firstPerson || Round.gameMode != Round.GameMode.combat));
        }

        [Fact]
        public void YSkipsMostOfTheFortifyCountdown()
        {
            NextRound(0);
            // Seed 0 gives a fortify round: construction mode, with Round among the components
            // while the countdown lasts.
            Assert.True(game.Run(() => Round.gameMode == Round.GameMode.construction && G.game.Components.Contains(G.round)));
            // X shows a turret's placing preview and B cancels it, leaving nothing in the way.
            PhysicObject preview = game.Run(() =>
            {
                // Adding a turret fortification gives the ship its placing box, which is read from
                // the private movingBox field before X shows it.
                Ship.fortifications.Add(new TurretFortification(Ship, G.genericTurretModel, "Turret"));
                return GameFixture.Field<TransparentBoxObject>(Ship, "movingBox");
            });
            game.Press(Keys.X);
            Assert.True(game.Run(() => Player.placingBlock && preview.PhysicsBody.IsBodyEnabled));
            game.Press(Keys.B);
            // Cancelling ends placing and leaves the preview with no enabled body and no place
            // among the components.
            Assert.False(game.Run(() => Player.placingBlock || preview.PhysicsBody.IsBodyEnabled || G.game.Components.Contains(preview)));
            game.Press(Keys.Y);
            // After Y, the private tick counter stands at 165 or more. Within 20 more frames,
            // combat starts and Round leaves the components.
            Assert.True(game.Run(() => GameFixture.Field<int>(G.round, "ticks")) >= 165);
            game.Frames(20);
            Assert.True(game.Run(() => Round.gameMode == Round.GameMode.combat && !G.game.Components.Contains(G.round)));
        }
    }
}
