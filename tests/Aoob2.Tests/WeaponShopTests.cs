/*
 * Checks weapons, the shop between rounds and bought turrets against the running game in Park. A
 * Ticker component, added once and kept in a static field, counts updates and runs whatever
 * callback a test gives it late in every update, which lets a test watch each frame. Each test
 * clears that callback, and set-up clears any that is left. Private fields of Ship, Weapon, Round
 * and the shop are read through GameFixture.Field. Raptor places a raptor relative to player one,
 * and Hurt tells whether a shot has reached it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aoob2.Tests
{
    /// <summary>
    /// Weapons, the shop between rounds and bought turrets, in Park with player one joined
    /// through the pad and set down by the drop-off chopper. The round's own dinosaurs are
    /// cleared and no more come (zombiesOnScreenAtOnce 0 also keeps the round from ending);
    /// each test places the raptors it shoots at.
    /// </summary>
    [Collection("Game")]
    public class WeaponShopTests : IDisposable
    {
        readonly GameFixture game;
        /// <summary>
        /// Static, so it outlives each test instance; it is added to the components only the first
        /// time and reused after that.
        /// </summary>
        static Ticker ticker;

        /// <summary>
        /// Counts the game's updates and runs Each at the end of every update.
        /// </summary>
        sealed class Ticker : GameComponent
        {
            public int Count;
            public Action Each;

            public Ticker(Game game) : base(game)
            {
                // XNA updates components in ascending UpdateOrder, so at 1000 the ticker runs
                // after those left at the default 0 and sees the state they leave in that frame.
                UpdateOrder = 1000;
            }

            public override void Update(GameTime gameTime)
            {
                // Count only rises, so the differences between the values that callbacks record
                // measure frames between events.
                Count++;
                if (Each != null)
                    Each();
            }
        }

        public WeaponShopTests(GameFixture game)
        {
            this.game = game;
            game.ToMainMenu();
            game.Run(() =>
            {
                if (ticker == null)
                    G.game.Components.Add(ticker = new Ticker(G.game));
                // A callback left by an earlier test is dropped here.
                ticker.Each = null;
            });
            game.Choose("Start");
            game.Choose("Park");
            game.Until(() => G.screenManager.GetScreens().Last() is GameplayScreen, 1200);
            game.Press(Keys.A);
            // Set down by the chopper, standing, once the countdown is over.
            game.Until(() => !Me.Dead && Round.gameMode == Round.GameMode.combat && Me.playerObject.PhysicsBody.Position.Y < 1.2f, 1200);
            game.Run(() =>
            {
                // A limit of 0 stops new dinosaurs. The ToList copy keeps the loop off the live
                // collection while KillZombie changes it.
                G.round.zombiesOnScreenAtOnce = 0;
                foreach (ZombieObject zombie in G.game.Components.OfType<ZombieObject>().ToList())
                    zombie.KillZombie();
            });
        }

        /// <summary>
        /// Leaves the game on a new main menu, as the program starts.
        /// </summary>
        public void Dispose()
        {
            game.ToMainMenu();
        }

        static Ship Me
        {
            get { return G.world.ships[0]; }
        }

        static List<Weapon> Weapons()
        {
            return GameFixture.Field<List<Weapon>>(Me, "weapons");
        }

        static Weapon Selected()
        {
            // The private weapons list is indexed with the private selectedWeapon field, so an
            // index out of range throws here.
            return Weapons()[GameFixture.Field<int>(Me, "selectedWeapon")];
        }

        /// <summary>
        /// A raptor this far along X and Z from player one, chasing him.
        /// </summary>
        static ZombieObject Raptor(float x, float z)
        {
            Vector3 at = Me.playerObject.PhysicsBody.Position;
            // The raptor starts at height 0, whatever player one's height is.
            ZombieObject raptor = new RaptorObject(0, G.game, G.raptorModels[0], new Vector3(1.5f, 2, 1.5f), Matrix.Identity, new Vector3(at.X + x, 0, at.Z + z));
            G.game.Components.Add(raptor);
            return raptor;
        }

        static bool Hurt(ZombieObject zombie)
        {
            // A raptor counts as hurt if it has taken damage, is on fire, or has already left the
            // components, as when a shot kills it outright.
            return GameFixture.Field<int>(zombie, "damage") > 0 || zombie.onFire || !G.game.Components.Contains(zombie);
        }

        [Theory]
        [InlineData((G.weaponChoices)(-1), typeof(BulletObject), 1)] // the pistol everyone starts with
        [InlineData(G.weaponChoices.uzi, typeof(BulletObject), 1)]
        [InlineData(G.weaponChoices.shotgun, typeof(BulletObject), 5)]
        [InlineData(G.weaponChoices.flameThrower, typeof(FlameObject), 1)]
        [InlineData(G.weaponChoices.ak47, typeof(BulletObject), 1)]
        [InlineData(G.weaponChoices.magnum, typeof(MagnumBulletObject), 1)]
        [InlineData(G.weaponChoices.assaultRifle, typeof(BulletObject), 1)]
        [InlineData(G.weaponChoices.rpg, typeof(MissileObject), 1)]
        [InlineData(G.weaponChoices.plasmaHandGun, typeof(LaserObject), 1)]
        [InlineData(G.weaponChoices.m240, typeof(BulletObject), 1)]
        [InlineData(G.weaponChoices.minigun, typeof(BulletObject), 1)]
        [InlineData(G.weaponChoices.clusterBomb, typeof(MissileObject), 5)]
        [InlineData(G.weaponChoices.plasmaRifle, typeof(LaserObject), 1)]
        public void EachWeaponFiresAgainOnlyAfterItsDelayHurtsTheRaptorAheadAndDropsAsAPickup(G.weaponChoices choice, Type shot, int perVolley)
        {
            Weapon weapon = null;
            List<int> volleys = new List<int>(), shots = new List<int>();
            game.Run(() =>
            {
                // Selected is read straight after this, expecting the weapon just picked up to be
                // the selected one.
                if (choice >= 0)
                    Me.PickUpWeapon(choice);
                weapon = Selected();
                // The weapon's fire cue name must be a key in the audio manager's private sounds
                // dictionary.
                Assert.True(GameFixture.Field<IDictionary>(G.world.AudioManager, "sounds").Contains(GameFixture.Field<string>(weapon, "fireCueName")));
                // A volley is an update that restarts the weapon's delay; its shots are the new
                // ones of its kind.
                float delayLeft = 0;
                List<IGameComponent> seen = new List<IGameComponent>();
                ticker.Each = () =>
                {
                    List<IGameComponent> now = G.game.Components.Where(c => c.GetType() == shot).ToList();
                    float left = GameFixture.Field<float>(weapon, "timeToNextFire");
                    // timeToNextFire falls between shots, so a rise over last frame's value means
                    // the delay restarted, which marks a volley. The volley's shots are the
                    // components of exactly this type that were not present in the previous frame.
                    if (left > delayLeft)
                    {
                        volleys.Add(ticker.Count);
                        shots.Add(now.Except(seen).Count());
                    }
                    delayLeft = left;
                    seen = now;
                };
            });

            // The right stick pushed right turns player one to +X and fires while held.
            game.Hold(Keys.L);
            // The test waits for two volleys, so at least one gap between them can be measured.
            game.Until(() => volleys.Count >= 2, 1200);
            game.Hold();
            // Two frames after release let the last shots register before the callback is removed.
            game.Frames(2);
            game.Run(() => ticker.Each = null);
            // This is the expected gap in updates at 60 a second; a fireDelay of 0.1, for example,
            // gives 6. Each measured gap may run one frame over.
            float frames = 60 * GameFixture.Field<float>(weapon, "fireDelay");
            Assert.True(volleys.Count >= 2);
            for (int i = 1; i < volleys.Count; i++)
                Assert.InRange(volleys[i] - volleys[i - 1], frames, frames + 1);
            Assert.All(shots, count => Assert.Equal(perVolley, count));

            // The raptor is placed six along +X, the way the held right stick aims.
            ZombieObject raptor = game.Run(() => Raptor(6, 0));
            game.Hold(Keys.L);
            game.Until(() => Hurt(raptor), 1200);
            game.Hold();
            Assert.True(game.Run(() => Hurt(raptor)));

            // With the raptor gone, X throws the weapon ahead as a pickup; the pistol stays.
            game.Run(() => raptor.KillZombie());
            // X drops the selected weapon. A picked-up weapon leaves the inventory and lies as one
            // PickUpObject, while the pistol stays and nothing is dropped.
            game.Press(Keys.X);
            game.Run(() =>
            {
                Assert.Equal(choice < 0, Weapons().Contains(weapon));
                Assert.Equal(choice < 0 ? 0 : 1, G.game.Components.OfType<PickUpObject>().Count());
            });
        }

        [Fact]
        public void DpadSwitchesWeaponsAroundTheInventoryAndADroppedWeaponCanBePickedUpAgain()
        {
            game.Run(() =>
            {
                Me.PickUpWeapon(G.weaponChoices.uzi);
                Me.PickUpWeapon(G.weaponChoices.rpg);
            });
            // Selection wraps around: from the RPG, picked up last, NumPad6 goes on to the pistol
            // at the start of the list.
            game.Press(Keys.NumPad6);
            Assert.IsType<PistolWeapon>(game.Run(Selected));
            // X with the pistol selected drops nothing, so the inventory keeps all three weapons.
            game.Press(Keys.X);
            Assert.Equal(3, game.Run(() => Weapons().Count));
            // NumPad4 from the pistol wraps back to the RPG at the end of the list.
            game.Press(Keys.NumPad4);
            Assert.IsType<RpgWeapon>(game.Run(Selected));

            // Dropped, the RPG is thrown ahead (player one faces -Z); walking after it takes it.
            game.Press(Keys.X);
            // Dropping the RPG moves the selection to the uzi before it.
            Assert.IsType<UziWeapon>(game.Run(Selected));
            Assert.Equal(1, game.Run(() => G.game.Components.OfType<PickUpObject>().Count()));
            // Holding T walks player one after the thrown RPG until its pickup is gone, and taking
            // it selects it again.
            game.Hold(Keys.T);
            game.Until(() => !G.game.Components.OfType<PickUpObject>().Any(), 1200);
            game.Hold();
            Assert.IsType<RpgWeapon>(game.Run(Selected));
        }

        [Fact]
        public void AirStrikeBombsEveryDinosaurScoresFiftyEachAndIsUsedUp()
        {
            game.Run(() =>
            {
                Me.PickUpWeapon(G.weaponChoices.airStrike);
                for (int i = 0; i < 3; i++)
                    Raptor(20, 5 * i);
            });
            // One L press fires the air strike: all three raptors die, for 3 × 50 = 150 points,
            // and the strike is used up, leaving the pistol selected.
            game.Press(Keys.L);
            game.Run(() =>
            {
                Assert.Equal(0, G.zombieCount);
                Assert.Equal(150, Me.PlayerScore);
                Assert.DoesNotContain(Weapons(), w => w is AirStrikeWeapon);
                Assert.IsType<PistolWeapon>(Selected());
            });
        }

        [Fact]
        public void APlasmaShotChainsOnToAtMostTwoMoreShots()
        {
            int chained = game.Run(() =>
            {
                Raptor(5, 0);
                // A laser starts at player one with a raptor five ahead. After each ContinueChain
                // call, the test looks for one new laser, the next link of the chain.
                LaserObject shot = new LaserObject(1, 0, G.game, G.smallLaserBeamModel, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, Me.playerObject.PhysicsBody.Position, 4000);
                G.game.Components.Add(shot);
                int count = 0;
                // The loop stops when a call adds no laser, or after ten links so that an endless
                // chain cannot hang the test; the chain must add exactly two.
                while (shot != null && count < 10)
                {
                    List<LaserObject> before = G.game.Components.OfType<LaserObject>().ToList();
                    shot.ContinueChain();
                    // SingleOrDefault also fails the test if one call adds more than one laser.
                    shot = G.game.Components.OfType<LaserObject>().Except(before).SingleOrDefault();
                    if (shot != null)
                        count++;
                }
                return count;
            });
            Assert.Equal(2, chained);
        }

        [Fact]
        public void ARocketThatHitsTwoRaptorsAtOnceExplodesOnce()
        {
            HashSet<SplashObject> splashes = new HashSet<SplashObject>();
            game.Run(() =>
            {
                Vector3 at = Me.playerObject.PhysicsBody.Position + new Vector3(10, 0.5f, 0);
                // Vector3.Backward is +Z, so the raptors stand one unit either side of the spot
                // along Z.
                Raptor(10, -1).PhysicsBody.Position = at - Vector3.Backward;
                Raptor(10, 1).PhysicsBody.Position = at + Vector3.Backward;
                // The rocket starts at that spot, between the two raptors, with gravity off, so it
                // touches both at once.
                MissileObject rocket = new MissileObject(0, G.game, G.missileModel, new Vector3(0.5f, 0.5f, 3), Matrix.Identity, at, 1000);
                rocket.PhysicsBody.ApplyGravity = false;
                G.game.Components.Add(rocket);
                // The HashSet keeps each splash once, however many frames it lasts, so Single then
                // asserts one explosion for both hits.
                ticker.Each = () => splashes.UnionWith(G.game.Components.OfType<SplashObject>());
            });
            game.Frames(10);
            game.Run(() => ticker.Each = null);
            Assert.Single(splashes);
        }

        [Fact]
        public void TurretsTurnOntoAnAimJustOffTheirHeadingByTheAngleLeft()
        {
            const float off = 0.05f;
            game.Run(() =>
            {
                // A placed turret faces -Z; its target lies just off that heading.
                Vector3 at = Me.playerObject.PhysicsBody.Position + new Vector3(0, 0, -10);
                TurretObject turret = new TurretObject(0, G.game, G.turretStandModel, new Vector3(1.8f), Matrix.Identity, at);
                turret.target = Raptor(0, 0);
                // The target sits ten away, 0.05 radians off -Z toward +X. After one 16 ms update,
                // the turret's rotation must already be -0.05 to three places.
                turret.target.PhysicsBody.Position = at + 10 * new Vector3((float)Math.Sin(off), 0, -(float)Math.Cos(off));
                turret.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));
                Assert.Equal(-off, GameFixture.Field<float>(turret, "rotation"), 3);

                // The truck's turret, under a light push of the right stick.
                CarTurret gun = new CarTurret(G.carObjects[0]);
                G.carObjects[0].PhysicsBody.Orientation = Matrix.Identity;
                // With the truck's orientation reset to identity, the stick is pushed halfway in
                // the same direction; the gun's rotation must also come to -0.05, to two places.
                gun.Fire(0.5f * new Vector2((float)Math.Sin(off), (float)Math.Cos(off)));
                Assert.Equal(-off, GameFixture.Field<float>(gun, "rotation"), 2);
            });
        }

        [Fact]
        public void AfterTheRoundTheShopSellsForScoreAndTheNextRoundStartsWhenEveryPlayingShipIsReady()
        {
            game.Run(() =>
            {
                // Player two joins, so the shop has a second ship to wait for.
                G.world.ships[1].JoinGame("Player ");
                // With the mission over, nothing left to spawn and an on-screen limit above 0, the
                // round can end.
                G.round.missionOver = true;
                G.round.zombiesLeftToSpawn = 0;
                G.round.zombiesOnScreenAtOnce = 20;
            });
            game.Until(() => G.screenManager.GetScreens().Last() is WaveClearedScreen, 1200);
            game.Press(Keys.A);
            game.Until(() => G.screenManager.GetScreens().Last() is ShopScreen, 1200);
            GameScreen shop = game.Top;
            Assert.IsType<ShopScreen>(shop);
            // The purchase states player one's quarter goes through, each result shown a while.
            List<int> states = new List<int>();
            // Only changes in player one's purchase state are recorded, so a state held over many
            // frames appears once.
            Func<int> state = () => GameFixture.Field<int[]>(shop, "purchaseState")[0];
            game.Run(() => ticker.Each = () =>
            {
                if (states.Count == 0 || states.Last() != state())
                    states.Add(state());
            });

            // The cursor starts on the uzi: A asks "Sure?", A again buys it, and a second time
            // it is already in the inventory.
            game.Run(() => Me.PlayerScore = 1200);
            game.Press(Keys.A);
            game.Press(Keys.A);
            // Each result stays on screen for a while before the state returns to 0, hence the
            // waits.
            game.Until(() => state() == 0, 1200);
            game.Press(Keys.A);
            game.Press(Keys.A);
            game.Until(() => state() == 0, 1200);
            game.Run(() => ticker.Each = null);
            Assert.Equal(new[] { 0, 1, 2, 0, 1, 4, 0 }, states);
            game.Run(() => Assert.Equal(600, Me.PlayerScore));

            // Back toggles ready; player two is not ready, so the shop waits until he leaves.
            Func<bool> ready = () => game.Run(() => GameFixture.Field<bool[]>(shop, "ready")[0]);
            // Each Back press flips player one's ready flag. The shop stays on top while the
            // joined player two is not ready, and his leaving lets round 2 begin.
            game.Press(Keys.Back);
            Assert.True(ready());
            game.Press(Keys.Back);
            Assert.False(ready());
            game.Press(Keys.Back);
            Assert.True(ready());
            Assert.Same(shop, game.Top);
            game.Run(() => G.world.ships[1].LeaveGame());
            game.Until(() => G.screenManager.GetScreens().Last() is GameplayScreen, 1200);
            game.Run(() =>
            {
                Assert.Equal(2, G.round.RoundNumber);
                Assert.Contains(G.round, G.game.Components.OfType<Round>());
                // The bought uzi is still in the inventory in the new round.
                Assert.Contains(Weapons(), w => w is UziWeapon);
            });
        }

        [Fact]
        public void TheShopTakesThePriceOnlyForWhatItSellsAndTheTrialLocksItemsUntilTheStoreSaysBought()
        {
            // Each case: item, score before, result (2 sold, 3 short, 5 healthy, 0 not sold), score
            // after.
            int[][] cases =
            {
                new[] { (int)G.weaponChoices.uzi, 600, 2, 0 },
                new[] { (int)G.weaponChoices.shotgun, 399, 3, 399 },
                new[] { (int)G.weaponChoices.healthPack, 400, 5, 400 },
                new[] { 17, 6000, 0, 6000 }, // the chainsaw bike, priced but never sold
            };
            // Item numbers that need the full game; in trial mode each returns 6 and costs
            // nothing.
            int[] locked = { 5, 9, 10, 12, 13, 14, 15, 16 };
            game.Run(() =>
            {
                foreach (int[] c in cases)
                {
                    Me.PlayerScore = c[1];
                    // AddWeapon returns the result code and takes the price only on a sale: the
                    // uzi brings 600 down to 0, the shotgun is refused at 399, the health pack is
                    // refused at full health, and item 17 is refused with the score kept.
                    Assert.Equal(c[2], Me.AddWeapon(c[0]));
                    Assert.Equal(c[3], Me.PlayerScore);
                }

                Me.life = 3000;
                Me.PlayerScore = 100000;
                // With life at 3000 the health pack sells, restoring life to 10000 and costing
                // 400.
                Assert.Equal(2, Me.AddWeapon((int)G.weaponChoices.healthPack));
                Assert.Equal(10000, Me.life);
                Assert.All(locked, i => Assert.Equal(6, Me.AddWeapon(i)));
                // Only the health pack's 400 has left the score; the locked items tried in trial
                // mode took nothing.
                Assert.Equal(100000 - 400, Me.PlayerScore);
                // Trial mode is switched off only inside the try, and finally restores it, so a
                // failed assertion does not leave later tests running as the full game.
                Guide.IsTrialMode = false;
                try
                {
                    Assert.All(locked, i => Assert.Equal(2, Me.AddWeapon(i)));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            });
        }

        [Theory]
        [InlineData(G.weaponChoices.machinegunTurret, typeof(TurretObject), typeof(BulletObject))]
        [InlineData(G.weaponChoices.flameTurret, typeof(FlameTurretObject), typeof(FlameObject))]
        [InlineData(G.weaponChoices.missileTurret, typeof(RocketTurretObject), typeof(MissileObject))]
        public void ABoughtTurretComesAsACrateThatIsCarriedDroppedAndOpensIntoATurretFiringAtRaptors(G.weaponChoices item, Type turret, Type shot)
        {
            game.Run(() =>
            {
                Me.PlayerScore = 1000;
                Guide.IsTrialMode = false;
                try
                {
                    Assert.Equal(2, Me.AddWeapon((int)item));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
                // A fresh ShopScreen is pushed, and once it is left with Back, player one must be
                // carrying the crate of what was bought.
                G.screenManager.AddScreen(new ShopScreen("Waiting"));
            });
            game.Frames(30);
            game.Press(Keys.Back);
            game.Until(() => G.screenManager.GetScreens().Last() is GameplayScreen, 1200);
            Assert.True(game.Run(() => Me.playerObject.carrying && G.game.Components.OfType<CrateObject>().Count() == 1));

            game.Press(Keys.X);
            // Dropped with X, the crate opens into a turret of exactly the bought type, and the
            // crate itself is removed.
            game.Until(() => G.game.Components.OfType<TurretObject>().Any(), 1200);
            game.Run(() =>
            {
                Assert.Empty(G.game.Components.OfType<CrateObject>());
                Assert.Equal(turret, G.game.Components.OfType<TurretObject>().Single().GetType());
            });

            // Five raptors are placed fifteen ahead along X, at Z of -12, -6, 0, 6 and 12 (6 × i -
            // 12 for i from 0 to 4).
            List<ZombieObject> raptors = game.Run(() => Enumerable.Range(0, 5).Select(i => Raptor(15, 6 * i - 12)).ToList());
            bool fired = false;
            // fired stays true once a component of the shot type appears in any update, even if
            // that shot is gone by the time of the check.
            game.Run(() => ticker.Each = () => fired |= G.game.Components.Any(c => c.GetType() == shot));
            // Waits until the turret has fired and at least one raptor is hurt.
            game.Until(() => fired && raptors.Any(Hurt), 1200);
            game.Run(() => ticker.Each = null);
            Assert.True(fired);
            Assert.True(game.Run(() => raptors.Any(Hurt)));
        }
    }
}
