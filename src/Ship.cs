/*
 * Drives one player's character in a game of up to four ships. Each frame it reads that player's
 * gamepad and turns sticks and buttons into physics impulses, turning, firing, vehicle control and
 * block placement. It also keeps score, lives, respawn, immunity and rumble timers. Update calls
 * ProcessInput first, which can join or leave the game and, for a live playing ship, dispatches on
 * Round.gameMode and the current stance; only then does Update tick its timers. The weapons list,
 * selectedWeapon and the fortifications list are shared by the shop methods, the input handlers
 * and Die. Edge-triggered buttons compare currentGamePadState with lastGamePadState, which
 * ProcessInput saves last.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Vehicles;
using JigLibX.Physics;
#endregion

namespace Aoob2
{
    /// <summary>
    /// Per-player state and control: score, lives, timers, owned weapons and fortifications, plus
    /// the PlayerObject body it pushes around and the TransparentBoxObject used as a placement
    /// preview. Other code reads public fields such as drivingVehicle, playerObject, carObject and
    /// pitch directly.
    /// </summary>
    public class Ship : Actor
    {
        /// <summary>
        /// Builds the per-player parts. The color lookup below uses (int)playerIndex on a
        /// four-entry table, so playerIndex must be One through Four.
        /// </summary>
        public Ship(World world, PlayerIndex playerIndex) : base(world)
        {
            // Redrawn with life and lives whenever Damage, Spawn or a health-pack purchase changes
            // them.
            healthBar = new HealthBar(G.game);
            // physics mins and maxes for the ship
            this.playerIndex = playerIndex;
            this.radius = 20;
            this.mass = 32;

            this.color = Ship.shipColorsByPlayerIndex[(int)this.playerIndex];

            // The body starts disabled, and nothing in this constructor enables it or adds it to
            // G.game.Components.
            this.playerObject = new PlayerObject((int)this.playerIndex, G.game, G.player1Models[0], G.playerTextures[(int)playerIndex], new Vector3(1.4f, 2, 1.4f), Matrix.Identity, new Vector3(0, 2, 0));
            this.playerObject.PhysicsBody.DisableBody();

            // Preview box for construction mode, parked at y = -10 with its body disabled. The
            // placement branch in ProcessMovementAndFiring moves it, enables it and adds it to
            // G.game.Components, and the cancel paths disable and remove it again.
            movingBox = new TransparentBoxObject(G.game, G.boxModels[0], new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, new Vector3(0, -10, 0));
            movingBox.PhysicsBody.DisableBody();

            // The pistol becomes weapons[0]. The X-button drop only removes entries above index 0,
            // and Die, DropTurret and RemoveAirStrike all reset selectedWeapon to 0, so this slot
            // is what they fall back to.
            weapons.Clear();
            weapons.Add(new PistolWeapon(this));
        }

        /// <summary>
        /// Turret limit: AddWeapon counts TurretObject entries in G.game.Components and returns 7
        /// for a turret purchase once that count is 14 or more.
        /// </summary>
        public const int maxTurrets = 14;

        /// <summary>
        /// Removes an AirStrikeWeapon if there is one; the loop keeps the last match it sees. The
        /// removal happens after the loop because removing inside foreach would make the list
        /// enumerator throw. selectedWeapon is set to 0 even when nothing was removed, so it cannot
        /// point past the end of a shortened list.
        /// </summary>
        public void RemoveAirStrike()
        {
            Weapon deadWeapon = null;
            foreach (Weapon w in weapons)
                if (w is AirStrikeWeapon)
                    deadWeapon = w;

            if (deadWeapon != null)
                weapons.Remove(deadWeapon);

            selectedWeapon = 0;
        }

        /// <summary>
        /// Icon of the selected weapon. Like most readers here it indexes weapons[selectedWeapon]
        /// directly, relying on weapons[0] existing.
        /// </summary>
        public Rectangle Weapon() { return weapons[selectedWeapon].iconRectangle; }

        /// <summary>
        /// Picks the stance by priority: driving beats carrying, carrying beats the weapon's own
        /// stance, and an empty weapons list falls back to handGun. For example a player carrying
        /// an object while holding the shotgun reports carrying, and ProcessMovementAndFiring then
        /// takes its default on-foot branch.
        /// </summary>
        public int GetStance()
        {
            if (drivingVehicle)
                return (int)G.WeaponStance.driving;
            else
            {
                // on foot
                if (playerObject.carrying)
                    return (int)(G.WeaponStance.carrying);
                // Guard so the index below is only reached with at least one weapon.
                if (weapons.Count == 0)
                    return (int)G.WeaponStance.handGun;

                return (int)(weapons[selectedWeapon].weaponStance);
            }
        }

        public Model WeaponModel() { return G.weaponModels[weapons[selectedWeapon].weaponIndex]; }

        /// <summary>
        /// Seconds from death to the automatic Spawn(true) call in Update.
        /// </summary>
        private const float respawnTimerOnDeath = 5.0f;
        /// <summary>
        /// Cap for fadeInTimer, which Update raises by elapsed time until it reaches 0.5.
        /// </summary>
        private const float fadeInTimerMaximum = 0.5f;
        /// <summary>
        /// Immunity granted by Spawn and by setting Safe to true; Damage returns false while
        /// safeTimer is above 0.
        /// </summary>
        private const float safeTimerMaximum = 4.0f;
        /// <summary>
        /// Drag factor for the Actor velocity in Update. Each frame velocity shrinks by velocity ×
        /// elapsedTime × 5.
        /// </summary>
        private const float dragPerSecond = 5.0f;
        /// <summary>
        /// A duration of 0.25 seconds: the brief invulnerability after a hit and the length of
        /// several rumble pulses.
        /// </summary>
        private const float shortPulseTime = 0.25f;
        /// <summary>
        /// Turn-rate cap used in the steering paths. At 1/60 s one frame may turn at most 0.1
        /// radian, unless a hard right-stick push snaps the full angle.
        /// </summary>
        private const float rotationRadiansPerSecond = 6;
        private const float velocityLengthMaximum = 640.0f;
        /// <summary>
        /// Motor strengths passed to GamePad.SetVibration while the matching timer is positive.
        /// smallMotorSpeed also scales the shoulder-button pitch rate.
        /// </summary>
        private const float largeMotorSpeed = 0.5f;
        private const float smallMotorSpeed = 0.5f;
        private const float aButtonHeldToPlay = 2.0f;
        private const float bButtonHeldToLeave = 2.0f;

        /// <summary>
        /// Per-ship generator used by JoinGame to choose which ship each retargeted zombie chases.
        /// </summary>
        private Random random = new Random();

        public HealthBar healthBar;
        /// <summary>
        /// Toggled on each fresh left-shoulder press while driving. When set, the left stick is
        /// turned into car-relative steer and throttle instead of plain steering.
        /// </summary>
        private bool directionalControl;
        public CarObject carObject;
        /// <summary>
        /// Look pitch. The shoulder and right-stick handlers keep it between -0.4 and 0.8, and the
        /// first-person bike resets it to 0.
        /// </summary>
        public float pitch;
        /// <summary>
        /// Owned weapons; index 0 is the starting pistol and selectedWeapon points into this list.
        /// </summary>
        private List<Weapon> weapons = new List<Weapon>();
        /// <summary>
        /// Placeable items bought in AddWeapon and chosen with boxModelNumber in construction mode.
        /// Every BlockFortification entry is given the same Qty after a block placement, and all of
        /// them are removed together when that stock runs out.
        /// </summary>
        public List<Fortification> fortifications = new List<Fortification>();
        /// <summary>
        /// Index into weapons. Increments wrap to 0, decrements wrap to Count - 1, and a drop steps
        /// it back one.
        /// </summary>
        private int selectedWeapon = 0;
        /// <summary>
        /// Set from the return value of GetInCar or GetOutOfCar; GetStance reports driving whenever
        /// it is true.
        /// </summary>
        public bool drivingVehicle = false;
        /// <summary>
        /// Index into fortifications for the item shown on the preview box; D-pad up and down wrap
        /// it in construction mode.
        /// </summary>
        public int boxModelNumber = 0;

        /// <summary>
        /// One color per PlayerIndex value, read with (int)playerIndex, so the order matches
        /// players One to Four.
        /// </summary>
        private static readonly Color[] shipColorsByPlayerIndex = new Color[] {
                                                                                  Color.DarkRed,
                                                                                  Color.CornflowerBlue,
                                                                                  Color.Green,
                                                                                  Color.Yellow
                                                                              };

        private static readonly Color[] explosionColors = new Color[] {
                                                                          Color.Red,
                                                                          Color.Red,
                                                                          Color.Silver,
                                                                          Color.Gray,
                                                                          Color.Orange,
                                                                          Color.Yellow
                                                                      };
        private bool playing = false;
        /// <summary>
        /// Spent by AddWeapon, cut by 100 on each death and reset to 0 by JoinGame.
        /// </summary>
        private int score;
        private PlayerIndex playerIndex;
        /// <summary>
        /// Pad state for this frame and the one saved at the end of the previous ProcessInput. A
        /// button counts as a fresh press only when it is Pressed now and was Released in
        /// lastGamePadState.
        /// </summary>
        private GamePadState currentGamePadState;
        private GamePadState lastGamePadState;
        /// <summary>
        /// Seconds B has been held without a break. It resets to 0 on any frame B is up, and
        /// LeaveGame runs once it passes 2 seconds.
        /// </summary>
        private float bButtonTimer;
        /// <summary>
        /// Remaining rumble time per motor. Update subtracts elapsed time every frame and keeps a
        /// motor on while its timer is positive, so idle values drift below zero.
        /// </summary>
        private float smallMotorTimer;
        private float largeMotorTimer;
        /// <summary>
        /// Starts at 5. Die spends one and clears playing at 0, and both Spawn and JoinGame refuse
        /// to act without lives.
        /// </summary>
        public int lives = 5;
        /// <summary>
        /// Counts down from 5 after Die. While dead, Update calls Spawn(true) once it reaches 0.
        /// </summary>
        private float respawnTimer = 0;
        private float shieldRechargeTimer = 0;
        /// <summary>
        /// Seconds of damage immunity left. Damage sets it to 0.25 after each accepted hit and
        /// Spawn sets it to 4.
        /// </summary>
        private float safeTimer;
        private float fadeInTimer;
        private string gamerTag;
        private TransparentBoxObject movingBox;
        public PlayerObject playerObject;
        /// <summary>
        /// Unsnapped preview position built up from the sticks. Every use snaps it to the 2-unit
        /// grid, so small stick moves accumulate until they cross a cell boundary.
        /// </summary>
        private float blockX, blockY, blockZ;

        #region Properties

        public string GamerTag
        {
            set { gamerTag = value; }
            get { return gamerTag; }
        }

        public bool Playing
        {
            get { return playing; }
        }

        /// <summary>
        /// True while safeTimer is above 0. Setting true grants the full 4 seconds, and false ends
        /// the protection at once.
        /// </summary>
        public bool Safe
        {
            get { return safeTimer > 0; }
            set
            {
                if (value)
                    safeTimer = safeTimerMaximum;
                else
                    safeTimer = 0;
            }
        }

        public int PlayerScore
        {
            get { return score; }
            set { score = value; }
        }

        #endregion

        /// <summary>
        /// Read only by ProcessShopInput and kept apart from currentGamePadState, so shop polling
        /// does not alter the edge detection in ProcessInput.
        /// </summary>
        private GamePadState currentShopGamePadState;
        private KeyboardState oldKeyboardState;
        /// <summary>
        /// Call countdown for the D1 key in DoDebugStuff; it drops by one per call and each grant
        /// sets it to 300.
        /// </summary>
        private int delay;
        #region Input

        /// <summary>
        /// Returns 3 when the score is below Aoob2.Weapon.Cost(i) and 1 otherwise, without charging
        /// anything. The same 3 is what AddWeapon returns for an unaffordable item.
        /// </summary>
        public int CheckPrice(int i)
        {
            if (score < Aoob2.Weapon.Cost(i))
                return 3;
            return 1;
        }
        /// <summary>
        /// Adds a fresh instance of the chosen weapon and selects it, with no price and no
        /// duplicate check, so picking up a second uzi gives two entries. Choices without a case
        /// here, such as healthPack or the turret kinds, leave the list and the selection
        /// unchanged.
        /// </summary>
        public void PickUpWeapon(G.weaponChoices wc)
        {
            switch (wc)
            {
                case G.weaponChoices.ak47:
                    weapons.Add(new AK47Weapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.clusterBomb:
                    weapons.Add(new ClusterBombWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.flameThrower:
                    weapons.Add(new FlameThrowerWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.m240:
                    weapons.Add(new M240Weapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.magnum:
                    weapons.Add(new MagnumWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.minigun:
                    weapons.Add(new MinigunWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.plasmaHandGun:
                    weapons.Add(new PlasmaGunWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.plasmaRifle:
                    weapons.Add(new PlasmaRifleWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.rpg:
                    weapons.Add(new RpgWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.shotgun:
                    weapons.Add(new ShotgunWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.uzi:
                    weapons.Add(new UziWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.assaultRifle:
                    weapons.Add(new AssaultRifleWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
                case G.weaponChoices.airStrike:
                    weapons.Add(new AirStrikeWeapon(this));
                    selectedWeapon = weapons.Count - 1;
                    break;
            }
        }
        /// <summary>
        /// Places a TurretObject on the 2-unit grid about 4 units ahead of the player. It then
        /// removes one TurretWeapon from the list and reselects weapons[0].
        /// </summary>
        public void DropTurret()
        {
            // Facing in the XZ plane: rotation 0 gives (0, -1) and rotation π/2 gives (1, 0). X
            // maps to world X and Y maps to world Z.
            Vector2 heading = new Vector2((float)System.Math.Sin(rotation), -(float)System.Math.Cos(rotation));


            // Snaps to even coordinates. With heading (0, -1) and the player at X 3.7, Z 5.3, X
            // becomes (int)(3.7 / 2) × 2 = 2 and Z becomes (int)((5.3 - 4) / 2) × 2 = 0. The int
            // cast truncates toward zero, so -3.7 snaps to -2, not -4.
            float xPos = ((int)((4 * heading.X + this.playerObject.PhysicsBody.Position.X) / 2.0f)) * 2;
            float zPos = ((int)((4 * heading.Y + this.playerObject.PhysicsBody.Position.Z) / 2.0f)) * 2;
            // Y is snapped the same way and raised by 1.1; a player at Y 3.0 gives (int)1.5 × 2 +
            // 1.1 = 3.1.
            float yPos = ((int)(this.playerObject.PhysicsBody.Position.Y / 2.0f)) * 2 + 1.1f;

            TurretObject turret = new TurretObject(this.playerObject.owner, G.game, G.boxModels[0], new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, new Vector3(xPos, yPos, zPos));
            // Immovable so contacts cannot push the turret off its grid cell.
            turret.PhysicsBody.Immovable = true;
            G.game.Components.Add(turret);
            // Only the first TurretWeapon is removed. The break is required, because continuing
            // the foreach after Remove would make the list enumerator throw.
            foreach (Weapon w in weapons)
                if (w is TurretWeapon)
                {
                    selectedWeapon = 0;
                    weapons.Remove(w);
                    break;
                }
        }
        /// <summary>
        /// Shop purchase for item i, read as G.weaponChoices. It returns 3 when the score is below
        /// the cost and 6 for trial-locked items in trial mode. A turret purchase at the turret
        /// limit returns 7. An item already owned returns 4, or 5 for a health pack at full life. A
        /// successful purchase charges the cost, grants the item and returns 2. Unlisted items
        /// return 0 when affordable. The score is reduced only on a 2.
        /// </summary>
        public int AddWeapon(int i)
        {

            // Number of TurretObject components in the game, counted across all owners; only the
            // three turret cases use it.
            int count = 0;
            foreach (GameComponent gc in G.game.Components)
            {
                if (gc is TurretObject)
                {
                    count++;
                }
            }

            // Set by the ownership scan in whichever case runs; it starts false on every call.
            bool alreadyHaveWeapon = false;
            switch ((G.weaponChoices)i)
            {
                // ammunition
                case G.weaponChoices.healthPack:
                    // A health pack counts as owned when life is already at the 10000 maximum,
                    // which returns 5. Otherwise it charges the cost, refills life to 10000 and
                    // redraws the health bar.
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        // health pack
                        if (life >= 10000f)
                            alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            life = 10000f;
                            healthBar.Update(life, lives);
                            return 2;
                        }
                        else
                            return 5;
                    }
                    return 3;


                // Each weapon case follows this pattern: affordability first, then a type scan of
                // weapons, then charge and add. For example, with score 500 and a cost of 300, the
                // first call leaves 200 and returns 2. A second call finds the UziWeapon and
                // returns 4, leaving the score untouched. The new weapon is not selected.
                case G.weaponChoices.uzi:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is UziWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new UziWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.shotgun:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is ShotgunWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new ShotgunWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.ak47:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is AK47Weapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new AK47Weapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.assaultRifle:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        // The trial check sits inside the affordability test, so a trial player
                        // who cannot afford the item gets 3 rather than 6.
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Weapon w in weapons)
                            if (w is AssaultRifleWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new AssaultRifleWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.flameThrower:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is FlameThrowerWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new FlameThrowerWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;

                case G.weaponChoices.magnum:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is MagnumWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new MagnumWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.airStrike:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Weapon w in weapons)
                            if (w is AirStrikeWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new AirStrikeWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.plasmaHandGun:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is PlasmaGunWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new PlasmaGunWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.plasmaRifle:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Weapon w in weapons)
                            if (w is PlasmaRifleWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new PlasmaRifleWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.minigun:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Weapon w in weapons)
                            if (w is MinigunWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new MinigunWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.m240:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Weapon w in weapons)
                            if (w is M240Weapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new M240Weapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.machinegunTurret:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        // Owning a flame or rocket turret does not count as owning this one; only
                        // a TurretFortification that is neither of those matches.
                        foreach (Fortification w in fortifications)
                            if (w is TurretFortification && !(w is FlameTurretFortification) && !(w is RocketTurretFortification))
                                alreadyHaveWeapon = true;

                        // The limit is checked before ownership, so with 14 or more turret
                        // components the result is 7 even when this turret is already owned.
                        if (count >= maxTurrets)
                            return 7;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            fortifications.Add(new TurretFortification(this, G.genericTurretModel, "Turret"));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.clusterBomb:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Weapon w in weapons)
                            if (w is ClusterBombWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new ClusterBombWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.missileTurret:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Fortification w in fortifications)
                            if (w is RocketTurretFortification)
                                alreadyHaveWeapon = true;

                        if (count >= maxTurrets)
                            return 7;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            fortifications.Add(new RocketTurretFortification(this, G.genericTurretModel, "Rocket Turret"));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.flameTurret:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        if (Guide.IsTrialMode)
                            return 6;
                        foreach (Fortification w in fortifications)
                            if (w is FlameTurretFortification)
                                alreadyHaveWeapon = true;

                        if (count >= maxTurrets)
                            return 7;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            fortifications.Add(new FlameTurretFortification(this, G.genericTurretModel, "Flame Turret"));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                case G.weaponChoices.rpg:
                    if (score >= Aoob2.Weapon.Cost(i))
                    {
                        foreach (Weapon w in weapons)
                            if (w is RpgWeapon)
                                alreadyHaveWeapon = true;

                        if (!alreadyHaveWeapon)
                        {
                            score -= Aoob2.Weapon.Cost(i);
                            weapons.Add(new RpgWeapon(this));
                            return 2;
                        }
                        else
                            return 4;
                    }
                    return 3;
                // Unlisted choices charge nothing and return 3 if unaffordable, else the 0 below.
                default:
                    if (score < Aoob2.Weapon.Cost(i))
                        return 3;
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Process input, update, move and possibly update weapons
        /// </summary>
        public override void Update(float elapsedTime)
        {
            // Input runs before the playing check, so a ship that has not joined can still notice
            // A and call JoinGame.
            ProcessInput(elapsedTime, false);

            // Nothing below runs for a non-playing ship, including the vibration update, which is
            // why LeaveGame clears the motors itself.
            if (!playing)
                return;


            if (dead)
            {
                // Clamped at 0 so a long frame cannot leave it negative; Spawn(true) is called on
                // the frame it reaches 0.
                if (respawnTimer > 0)
                    respawnTimer = Math.Max(respawnTimer - elapsedTime, 0);

                if (respawnTimer <= 0)
                    Spawn(true);
            }
            else
            {
                // Drag: at 1/60 s the factor is 5/60 ≈ 0.083, so velocity keeps about 91.7% each
                // frame and halves in roughly 8 frames.
                velocity -= velocity * (elapsedTime * dragPerSecond);
                if ((velocity.LengthSquared()) == 0)
                    velocity = Vector2.Zero;

                // Counts down only while alive, clamped at 0.
                if (shieldRechargeTimer > 0)
                    shieldRechargeTimer = Math.Max(shieldRechargeTimer - elapsedTime, 0);
            }
            // The selected weapon ticks even while dead, so selectedWeapon must always index an
            // existing entry.
            weapons[selectedWeapon].Update(elapsedTime);

            if (safeTimer > 0)
                safeTimer = Math.Max(safeTimer - elapsedTime, 0);

            if (fadeInTimer < fadeInTimerMaximum)
                fadeInTimer = Math.Min(fadeInTimer + elapsedTime, fadeInTimerMaximum);

            // A motor runs at 0.5 while its timer is above 0. SetVibration is called every frame,
            // so the motors stop on the first frame both timers fall to 0 or below.
            smallMotorTimer -= elapsedTime;
            largeMotorTimer -= elapsedTime;
            GamePad.SetVibration(playerIndex,
                (largeMotorTimer > 0 ? largeMotorSpeed : 0),
                (smallMotorTimer > 0 ? smallMotorSpeed : 0));

            // Actor's own update runs last, after drag has been applied to velocity.
            base.Update(elapsedTime);
        }
        /// <summary>
        /// A ship that is not playing but still has lives starts play: score resets to 0,
        /// Spawn(true) runs and the camera returns to third person at zoom 1. Otherwise, if none of
        /// the four ships is playing, G.exitToMainMenu is set. On every call, whichever branch ran,
        /// zombies are then retargeted.
        /// </summary>
        public void JoinGame(string gamerTag)
        {
            // make sure there's room in the level and the player has a life left
            if (!playing && lives > 0)
            {
                playing = true;
                score = 0;
                // Spawn(true) only acts when dead is set and lives remain.
                Spawn(true);
                this.gamerTag = gamerTag;
                G.firstPerson = false;
                G.camera.zoom = 1;
            }
            else if (!world.ships[0].Playing && !world.ships[1].Playing &&
                !world.ships[2].Playing && !world.ships[3].Playing)
            {
                G.exitToMainMenu = true;
            }


            foreach (GameComponent gc in G.game.Components)
            {
                if (gc is ZombieObject)
                {
                    // Each zombie has an 8-in-10 chance of a new random target index:
                    // G.random.Next(10) returns 0 to 9, and 0 to 7 pass.
                    if (G.random.Next(10) < 8)
                    {
                        int newPlayer = random.Next(0, 4);
                        int safetyCounter = 0;
                        // Redraws until it picks a playing ship, giving up after 20 extra draws.
                        // In that case the last draw is assigned even if that ship is not playing.
                        while (!world.ships[newPlayer].Playing)
                        {
                            newPlayer = random.Next(0, 4);
                            safetyCounter++;
                            if (safetyCounter >= 20)
                                break;
                        }
                        ((ZombieObject)gc).target = newPlayer;
                    }
                }
            }
        }
        /// <summary>
        /// Marks the ship as out and kills it through Die, which costs a life only if it was alive.
        /// Vibration is cleared here because Update stops calling SetVibration once playing is
        /// false. Without this, the last motor values would persist.
        /// </summary>
        public void LeaveGame()
        {
            if (playing)
            {
                playing = false;
                Die();
            }

            // turn off vibration
            GamePad.SetVibration(playerIndex, 0, 0);

        }
        /// <summary>
        /// Applies a hit unless the ship is still protected, returning false when the hit is
        /// ignored and true when it is applied. Each accepted hit grants 0.25 s of immunity and a
        /// small-motor pulse. For example, four 2500-point hits at least 0.25 s apart take life
        /// from 10000 to 0. Only a fifth hit, which pushes life below 0, calls Die.
        /// </summary>
        public override bool Damage(float damageAmount)
        {
            if (safeTimer > 0)
                return false;


            safeTimer = shortPulseTime;
            FireGamepadMotors(0, shortPulseTime);


            // Life can go negative; exactly 0 does not kill.
            life -= damageAmount;

            healthBar.Update(life, lives);

            // Five blood particles at the body's position with zero velocity.
            for (int i = 0; i < 5; i++)
                G.bloodParticles.AddParticle(playerObject.PhysicsBody.Position, Vector3.Zero);

            G.world.AudioManager.PlayFire("bodyHit");

            if (life < 0)
                Die();

            return true;
        }

        /// <summary>
        /// Acts once per life, because the dead flag makes repeated calls do nothing. It leaves any
        /// car, rumbles and starts the 5 s respawn countdown. It takes the body out of physics and
        /// the component list and drops any carried object. It costs 100 score, clamped at 0 so 60
        /// becomes 0, resets the selection to the pistol slot and spends a life.
        /// </summary>
        public override void Die()
        {
            if (!dead)
            {
                if (drivingVehicle)
                {
                    // drivingVehicle takes GetOutOfCar's return value rather than a fixed false.
                    drivingVehicle = playerObject.GetOutOfCar();
                }
                FireGamepadMotors(0.75f, shortPulseTime);

                world.AudioManager.PlayFire("PlayerKilled");


                respawnTimer = respawnTimerOnDeath;
                dead = true;
                // The body is disabled and removed from both G.playerObjects and
                // G.game.Components.
                playerObject.PhysicsBody.DisableBody();
                G.playerObjects.Remove(playerObject);
                G.game.Components.Remove(playerObject);
                if (playerObject.carrying)
                {
                    playerObject.droppedAnObject = true;
                    playerObject.Drop();
                }

                score -= 100;
                if (score < 0)
                    score = 0;
                selectedWeapon = 0;

                // Pre-decrement: with 1 life left this brings lives to 0 and clears playing, so
                // Update stops past ProcessInput for this ship and Spawn refuses to act.
                if (--lives <= 0)
                    playing = false;

            }
        }
        /// <summary>
        /// Respawns only a dead ship with lives left. With findSpawnPoint it constructs a
        /// SpawnPointFinder for this ship without storing it, and adds a DropOffChopper when
        /// DropOffChopper.Count is 0. Every accepted call clears velocity, refills life to 10000
        /// and redraws the health bar. It also grants 4 s of immunity with a 0.25 s large-motor
        /// pulse.
        /// </summary>
        public override void Spawn(bool findSpawnPoint)
        {
            if (dead && lives > 0)
            {
                if (findSpawnPoint)
                {
                    new SpawnPointFinder(this);

                    if (DropOffChopper.Count == 0)
                    {
                        DropOffChopper newChopper = new DropOffChopper(G.game, this);
                        G.game.Components.Add(newChopper);
                    }
                }

                velocity = Vector2.Zero;


                life = 10000f;
                healthBar.Update(life, lives);

                safeTimer = safeTimerMaximum;
                FireGamepadMotors(shortPulseTime, 0);
            }
        }
        /// <summary>
        /// Extends rather than replaces each motor timer. Math.Max keeps the longer of the running
        /// and requested times, so a 0.25 s hit pulse cannot cut short a 0.75 s death pulse.
        /// Passing 0 leaves that motor's timer alone.
        /// </summary>
        public void FireGamepadMotors(float largeMotorTime, float smallMotorTime)
        {
            largeMotorTimer = Math.Max(largeMotorTimer, largeMotorTime);
            smallMotorTimer = Math.Max(smallMotorTimer, smallMotorTime);
        }
        /// <summary>
        /// Reads this frame's pad state and handles joining (A while not playing) and leaving (B
        /// held over 2 s). Live, playing ships are handed to ProcessMovementAndFiring. With
        /// overlayPresent set, the state is only read and saved, so a button held through an
        /// overlay is not seen as a fresh press afterwards.
        /// </summary>
        public virtual void ProcessInput(float elapsedTime, bool overlayPresent)
        {
            currentGamePadState = GamePad.GetState(playerIndex);

            if (!overlayPresent)
            {
                if (!playing)
                {
                    // A is checked as held rather than as a fresh press, so JoinGame is called on
                    // each frame A is down until playing is set.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        string playerName;
                        // Uses the signed-in gamer on this pad if there is one, otherwise the
                        // literal "Player ".
                        if (Gamer.SignedInGamers[playerIndex] != null)
                            playerName = Gamer.SignedInGamers[playerIndex].ToString();
                        else
                            playerName = "Player ";
                        JoinGame(playerName);
                    }
                }
                else
                {
                    // Builds up hold time for B; any release resets it, so leaving needs one
                    // unbroken 2-second hold.
                    if (currentGamePadState.Buttons.B == ButtonState.Pressed)
                        bButtonTimer += elapsedTime;
                    else
                        bButtonTimer = 0;

                    // Leaving takes priority over movement on the frame the hold passes 2 s. A
                    // dead ship skips movement and firing entirely.
                    if (bButtonTimer > bButtonHeldToLeave)
                        LeaveGame();
                    else if (!dead)
                        ProcessMovementAndFiring(elapsedTime);
                }
            }

            // Saved last so every edge test next frame compares against this frame's buttons.
            lastGamePadState = currentGamePadState;
        }
        /// <summary>
        /// Per-frame control for a live player. It builds the facing vectors and handles the
        /// first-person toggle. It then dispatches on Round.gameMode (combat, construction,
        /// fpsCombat or waiting), and within combat and waiting on GetStance. D-pad up and down
        /// adjust the camera distance at the end in every mode.
        /// </summary>
        private void ProcessMovementAndFiring(float elapsedTime)
        {
            Vector2 leftStick, rightStick;
            // heading is the unit facing in the XZ plane, (0, -1) for rotation 0. headingPerp is
            // heading turned a quarter turn, (1, 0) for rotation 0. The sign of a stick's dot
            // product with headingPerp says which way to turn.
            Vector2 heading = new Vector2((float)Math.Sin(rotation), -(float)Math.Cos(rotation));
            Vector2 headingPerp = new Vector2(-heading.Y, heading.X);

            rightStick = currentGamePadState.ThumbSticks.Right;
            leftStick = currentGamePadState.ThumbSticks.Left;

            // Stick Y is flipped so pushing up gives (0, -1), the same vector as heading at
            // rotation 0. The impulse vectors below map stick X and Y straight to world X and Z.
            rightStick.Y *= -1;
            leftStick.Y *= -1;

            #region Pitch (not really used) and first person mode stuff

            // The first-person toggle needs a fresh right-stick click while the left stick is
            // clicked and the left trigger is past 0.5. With exactly one entry in G.playerObjects
            // it flips the flag, but construction mode forces it off and driving leaves it
            // unchanged. With any other count it is forced off.
            if (currentGamePadState.Buttons.RightStick == ButtonState.Pressed && lastGamePadState.Buttons.RightStick == ButtonState.Released &&
                                                        currentGamePadState.Buttons.LeftStick == ButtonState.Pressed)
            {
                if ((currentGamePadState.Buttons.LeftStick == ButtonState.Pressed) && (currentGamePadState.Triggers.Left > 0.5f))
                {
                    if (G.playerObjects.Count == 1)
                    {
                        if (!drivingVehicle)
                            if (G.firstPerson)
                                G.firstPerson = false;
                            else if (Round.gameMode == Round.GameMode.construction)
                                G.firstPerson = false;
                            else
                                G.firstPerson = true;
                    }
                    else
                        G.firstPerson = false;
                }
            }

            // Keeps the round mode in step with the flag: combat becomes fpsCombat when first
            // person is on and turns back when it is off. Other modes are left alone.
            if (G.firstPerson)
            {
                if (Round.gameMode == Round.GameMode.combat)
                    Round.gameMode = Round.GameMode.fpsCombat;
            }
            else
            {
                if (Round.gameMode == Round.GameMode.fpsCombat)
                    Round.gameMode = Round.GameMode.combat;
            }
            #endregion

            switch (Round.gameMode)
            {

                case Round.GameMode.combat:

                    #region regular movement and firing
                    // The stance of the ship indexed by playerObject.owner picks the branch. Any
                    // stance other than driving and onBike, including carrying, takes the default
                    // on-foot branch.
                    int stance = G.world.ships[this.playerObject.owner].GetStance();

                    switch (stance)
                    {
                        default:
                        // Shoulders change pitch at 0.5 × 6 = 3 radians per second, 0.05 radian
                        // per frame at 1/60 s. Right raises it to at most 0.8 and left lowers it
                        // to at least -0.4. Right is tested first, so it wins when both are held.
                        if ((currentGamePadState.Buttons.RightShoulder != ButtonState.Pressed) && (currentGamePadState.Buttons.LeftShoulder != ButtonState.Pressed))
                        {
                        }
                        else if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                        {
                            pitch += smallMotorSpeed * elapsedTime * rotationRadiansPerSecond;
                            if (pitch > 0.8f)
                                pitch = 0.8f;
                        }
                        else if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                        {
                            pitch -= smallMotorSpeed * elapsedTime * rotationRadiansPerSecond;
                            if (pitch < -0.4f)
                                pitch = -0.4f;
                        }
                        else if ((currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed) && (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed))
                            pitch = 0.0f;

                        // The right stick steers when it is off center; otherwise the left stick
                        // does. theta is the angle between the stick and heading, and s is the
                        // side it lies on. For example, stick (1, 0) at rotation 0 gives theta π/2
                        // and s +1.
                        if (rightStick.LengthSquared() > 0.0f)
                        {
                            Vector2 normRightStick = Vector2.Normalize(rightStick);

                            double cosTheta = Vector2.Dot(normRightStick, heading);
                            double theta = Math.Acos(cosTheta);
                            float s = Vector2.Dot(normRightStick, headingPerp) > 0.0f ? 1.0f : -1.0f;

                            if (theta > 0.0f)
                            {
                                // Past 0.75 deflection the ship snaps to the stick in one frame.
                                // Below that it turns at most 6 rad/s × elapsed, which is 0.1
                                // radian at 1/60 s.
                                if (rightStick.Length() > 0.75f)
                                    Rotation += (float)(theta * s);
                                else
                                    Rotation += (float)(s * Math.Min(theta, elapsedTime * rotationRadiansPerSecond));
                            }
                        }
                        else
                        {
                            // When the left stick is also centered, Normalize of the zero vector
                            // gives NaN components, so theta is NaN. The theta > 0 test then fails
                            // and rotation is unchanged.
                            Vector2 normLeftStick = Vector2.Normalize(leftStick);
                            double cosTheta = Vector2.Dot(normLeftStick, heading);
                            double theta = Math.Acos(cosTheta);
                            float s = Vector2.Dot(normLeftStick, headingPerp) > 0.0f ? 1.0f : -1.0f;

                            if (theta > 0.0f)
                            {
                                Rotation += (float)(s * Math.Min(theta, elapsedTime * rotationRadiansPerSecond));
                            }
                        }

                        if (leftStick.LengthSquared() > 0.0f)
                        {
                            this.playerObject.PhysicsBody.SetActive();
                            float directionX = leftStick.X;
                            float directionY = leftStick.Y;
                            // Impulse of 8 per unit of stick deflection in world X and Z, applied
                            // on every frame the stick is off center; SetActive wakes the body
                            // first.
                            Vector3 impulseVector = new Vector3(directionX, 0, directionY) * 8;
                            if (impulseVector.Length() > 0.1f)
                                this.playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);

                        }

                        // Horizontal damping: whenever speed exceeds 0.1, an impulse of half the
                        // body's X and Z velocity is applied in the opposite direction. Vertical
                        // velocity is left alone, so jumps and falls are not damped.
                        if (this.playerObject.PhysicsBody.Velocity.Length() > 0.1f)
                        {
                            float x = this.playerObject.PhysicsBody.Velocity.X;
                            float y = this.playerObject.PhysicsBody.Velocity.Y;
                            float z = this.playerObject.PhysicsBody.Velocity.Z;
                            this.playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                        }

                        // Jump of 85 upward on a fresh A press, only when the first contact's
                        // DirToBody0 has Y over 0.5; other contacts are not examined.
                        if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                            if (lastGamePadState.Buttons.A == ButtonState.Released)
                                if (this.playerObject.collision.Collisions.Count > 0 && this.playerObject.collision.Collisions[0].DirToBody0.Y > 0.5)
                                    this.playerObject.PhysicsBody.ApplyWorldImpulse(85 * Vector3.Up);

                        #region drop current weapon
                        // On a fresh X press, a carried object is flagged for dropping first.
                        // Otherwise any weapon except the slot-0 pistol is dropped into the world.
                        if (currentGamePadState.Buttons.X == ButtonState.Pressed)
                            if (lastGamePadState.Buttons.X == ButtonState.Released)
                                if (this.playerObject.carrying)
                                    this.playerObject.droppedAnObject = true;
                                else if (selectedWeapon > 0)
                                {
                                    this.weapons[selectedWeapon].DropMe(this.playerObject);
                                    // The post-decrement removes the current entry, then selects
                                    // the one before it. From [pistol, uzi, shotgun] with index 2,
                                    // the shotgun goes and the uzi becomes selected.
                                    this.weapons.RemoveAt(selectedWeapon--);
                                }
                        #endregion

                        #region horizontal firing

                        // Uses the raw stick length. A push past 0.75 faces the body along
                        // rotation and fires on every frame the push is held. Firing also sets
                        // droppedAnObject, the same flag the X button sets while carrying.
                        if (currentGamePadState.ThumbSticks.Right.Length() > 0.75f)
                        {
                            this.playerObject.PhysicsBody.Orientation = Matrix.CreateRotationY((float)Math.PI - rotation);
                            weapons[selectedWeapon].Fire(this.playerObject);
                            this.playerObject.droppedAnObject = true;
                        }
                        #endregion

                        #region weapon change
                        // A fresh D-pad right steps to the next weapon, wrapping to 0. Left is
                        // only checked when right was not freshly pressed. Sounds play only with
                        // more than one weapon. Selecting the entry named "Bike" plays the
                        // chainsaw cue, starts the bike sound and calls GetOnBike.
                        if (currentGamePadState.DPad.Right == ButtonState.Pressed && lastGamePadState.DPad.Right == ButtonState.Released)
                        {
                            selectedWeapon++;
                            if (selectedWeapon >= weapons.Count)
                                selectedWeapon = 0;
                            if (weapons.Count > 1)
                            {
                                world.AudioManager.PlayCue("swapWeapon");

                                if (weapons[selectedWeapon].weaponName == "Bike")
                                {
                                    world.AudioManager.PlayCue("chainSaw");
                                    G.world.AudioManager.PlayBikeSound();
                                    this.playerObject.GetOnBike();
                                }
                            }
                        }
                        else if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                            if (lastGamePadState.DPad.Left == ButtonState.Released)
                            {
                                selectedWeapon--;
                                if (selectedWeapon < 0)
                                    selectedWeapon = weapons.Count - 1;
                                if (weapons.Count > 1)
                                {
                                    world.AudioManager.PlayCue("swapWeapon");

                                    if (weapons[selectedWeapon].weaponName == "Bike")
                                    {
                                        world.AudioManager.PlayCue("chainSaw");
                                        G.world.AudioManager.PlayBikeSound();
                                        this.playerObject.GetOnBike();
                                    }
                                }
                            }
                        #endregion

                        // adding zombies
                        if (G.zombieCount < G.round.zombiesOnScreenAtOnce)
                            if (G.round.zombiesLeftToSpawn > 0)
                                new SpawnPointFinder();
                            else if (G.zombieCount <= 0)
                            {
                                // With nothing left to spawn and no zombies alive, roundDelay
                                // counts calls. The post-increment compares the old value, so
                                // starting from 0 the round ends on the 122nd such call.
                                if (G.roundDelay++ > 120)
                                    G.round.EndRound();
                            }
                            else if (G.zombieCount <= 3)
                            {
                                // With spawning finished and between 1 and 3 zombies left, every
                                // zombie component is added to G.Beacons; the Contains check stops
                                // it being added again on later frames.
                                foreach (GameComponent gc in G.game.Components)
                                {
                                    if (gc is ZombieObject)
                                        if (!G.Beacons.Contains((PhysicObject)gc))
                                            G.Beacons.Add((PhysicObject)gc);
                                }
                            }

                        // Body yaw follows rotation as π − rotation; rotation 0 gives a yaw of π.
                        this.playerObject.PhysicsBody.Orientation = Matrix.CreateRotationY((float)Math.PI - rotation);

                        // switch to driving cars
                        if ((currentGamePadState.Buttons.Y == ButtonState.Pressed) && (lastGamePadState.Buttons.Y == ButtonState.Released))
                        {
                            // A fresh Y press enters a car; drivingVehicle takes GetInCar's
                            // result, so it stays false when that call returns false.
                            if (!drivingVehicle)
                            {
                                drivingVehicle = playerObject.GetInCar();
                            }
                        }

                        break;

                    // Driving: the left shoulder switches steering style, the triggers give
                    // throttle and X holds the handbrake. A hard right-stick push aims the car's
                    // turret, and a fresh Y press leaves the car.
                    case (int)G.WeaponStance.driving:
                        #region driving a car

                        if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                            if (lastGamePadState.Buttons.LeftShoulder == ButtonState.Released)
                                if (directionalControl)
                                    directionalControl = false;
                                else
                                    directionalControl = true;

                        if (directionalControl)
                        {
                            // Directional control: the stick is rotated by the car's orientation,
                            // with its raw up direction restored by negating the flipped Y.
                            Vector3 controllerInput = new Vector3(leftStick.X, 0f, -leftStick.Y);
                            controllerInput = Vector3.Transform(controllerInput, this.carObject.PhysicsBody.Orientation);

                            // The rotated X is replaced by the stick length, negated only when
                            // below -0.75, and the rotated Z becomes the steer value. For example,
                            // a transformed (-0.8, 0, 0.6) gives steer 0.6 and, with both triggers
                            // at 0, throttle -1.
                            int flip = 1;
                            if (controllerInput.X < -0.75f)
                                flip = -1;

                            controllerInput.X = controllerInput.Length() * flip;

                            this.carObject.Car.Steer = controllerInput.Z;

                            // Either trigger overrides the stick throttle with Right − Left, a
                            // value from -1 to 1; right 1 and left 0.3 give 0.7.
                            if ((currentGamePadState.Triggers.Left == 0) && (currentGamePadState.Triggers.Right == 0))
                                this.carObject.Car.Accelerate = controllerInput.X;
                            else
                                this.carObject.Car.Accelerate = (currentGamePadState.Triggers.Right - currentGamePadState.Triggers.Left);

                        }
                        else
                        {
                            // Plain control: stick X steers with its sign inverted, and the
                            // triggers alone set throttle.
                            this.carObject.Car.Steer = -leftStick.X;
                            this.carObject.Car.Accelerate = (currentGamePadState.Triggers.Right - currentGamePadState.Triggers.Left);
                        }

                        // brake
                        if (currentGamePadState.Buttons.X == ButtonState.Pressed)
                            this.carObject.Car.HBrake = 1;
                        else
                            this.carObject.Car.HBrake = 0;
                        // Pushes past 0.75 send the raw right-stick vector to the car's turret.
                        if (currentGamePadState.ThumbSticks.Right.Length() > 0.75f)
                        {
                            this.carObject.OperateTurret(currentGamePadState.ThumbSticks.Right);
                        }
                        // turn off driving vehicle
                        if ((currentGamePadState.Buttons.Y == ButtonState.Pressed) && (lastGamePadState.Buttons.Y == ButtonState.Released))
                        {
                            // drivingVehicle again takes the call's return value.
                            if (drivingVehicle)
                            {
                                drivingVehicle = playerObject.GetOutOfCar();
                            }
                        }
                        break;
                        #endregion

                    // Bike: turning toward the left stick is always rate-limited, and the push is
                    // 30 per unit of deflection instead of 8. Its weapon change stops the bike
                    // sound first and restarts it only when the new selection is named "Bike".
                    case (int)G.WeaponStance.onBike:

                        #region horizontal movement
                        // With a centered stick, theta is NaN here and the turn is skipped.
                        Vector2 steerStick = Vector2.Normalize(leftStick);
                        double steerTheta = Math.Acos(Vector2.Dot(steerStick, heading));
                        float steerSign = Vector2.Dot(steerStick, headingPerp) > 0.0f ? 1.0f : -1.0f;
                        if (steerTheta > 0.0f)
                            Rotation += (float)(steerSign * Math.Min(steerTheta, elapsedTime * rotationRadiansPerSecond));

                        if (leftStick.LengthSquared() > 0.0f)
                        {
                            this.playerObject.PhysicsBody.SetActive();
                            Vector3 impulseVector = new Vector3(leftStick.X, 0, leftStick.Y) * 30;
                            if (impulseVector.Length() > 0.1f)
                                this.playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);

                        }

                        if (this.playerObject.PhysicsBody.Velocity.Length() > 0.1f)
                        {
                            float x = this.playerObject.PhysicsBody.Velocity.X;
                            float y = this.playerObject.PhysicsBody.Velocity.Y;
                            float z = this.playerObject.PhysicsBody.Velocity.Z;
                            this.playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                        }
                        #endregion

                        #region weapon change
                        if (currentGamePadState.DPad.Right == ButtonState.Pressed && lastGamePadState.DPad.Right == ButtonState.Released)
                        {
                            selectedWeapon++;
                            if (selectedWeapon >= weapons.Count)
                                selectedWeapon = 0;
                            if (weapons.Count > 1)
                            {
                                world.AudioManager.StopBikeSound();
                                world.AudioManager.PlayCue("swapWeapon");

                                if (weapons[selectedWeapon].weaponName == "Bike")
                                {
                                    world.AudioManager.PlayCue("chainSaw");
                                    G.world.AudioManager.PlayBikeSound();
                                }
                            }
                        }
                        else if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                            if (lastGamePadState.DPad.Left == ButtonState.Released)
                            {
                                selectedWeapon--;
                                if (selectedWeapon < 0)
                                    selectedWeapon = weapons.Count - 1;
                                if (weapons.Count > 1)
                                {
                                    world.AudioManager.StopBikeSound();
                                    world.AudioManager.PlayCue("swapWeapon");

                                    if (weapons[selectedWeapon].weaponName == "Bike")
                                    {
                                        world.AudioManager.PlayCue("chainSaw");
                                        G.world.AudioManager.PlayBikeSound();
                                    }
                                }
                            }
                        #endregion

                        #region horizontal firing
                        // The body ends with yaw π − rotation and no pitch or roll. OldOrientation
                        // is set equal to Orientation, so both stored orientations agree.
                        Quaternion currentOrientationQuat = Quaternion.CreateFromRotationMatrix(this.playerObject.PhysicsBody.Orientation);
                        Quaternion targetOrientationQuat = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationY((float)Math.PI - rotation));

                        currentOrientationQuat = Quaternion.Lerp(currentOrientationQuat, targetOrientationQuat, 0.2f);
                        currentOrientationQuat = Quaternion.CreateFromYawPitchRoll((float)Math.PI - rotation, 0, 0f);
                        this.playerObject.PhysicsBody.Orientation = Matrix.CreateFromQuaternion(currentOrientationQuat);
                        this.playerObject.PhysicsBody.OldOrientation = this.playerObject.PhysicsBody.Orientation;
                        #endregion
                        break;
                    }
                    #endregion

                    #region zombie spawning
                    // Runs after the stance switch for every stance, so zombies keep spawning and
                    // the round can end while driving or on the bike.
                    if (G.zombieCount < G.round.zombiesOnScreenAtOnce)
                        if (G.round.zombiesLeftToSpawn > 0)
                            new SpawnPointFinder();
                        else if (G.zombieCount <= 0)
                        {
                            if (G.roundDelay++ > 120)
                                G.round.EndRound();
                        }
                    #endregion

                    break; // of case combat




                #region fortification

                // Construction: Y skips the fortify phase, and the sticks move the player unless a
                // block is being placed. The D-pad chooses an owned fortification. X starts and
                // confirms placement of the preview box, and B cancels it.
                case Round.GameMode.construction:

                    // first, check if we want to skip the powerup
                    if (currentGamePadState.Buttons.Y == ButtonState.Pressed)
                    {
                        // A fresh Y press calls SkipFortify once rather than on every frame Y is
                        // held.
                        if (lastGamePadState.Buttons.Y == ButtonState.Released)
                        {
                            G.round.SkipFortify();
                        }
                    }
                    // While placing, the sticks drive the preview instead of the player. Turning
                    // here is always rate-limited, unlike the combat snap for hard pushes.
                    if (!this.playerObject.placingBlock)
                    {
                        if (rightStick.LengthSquared() > 0.0f)
                        {
                            Vector2 normRightStick = Vector2.Normalize(rightStick);

                            double cosTheta = Vector2.Dot(normRightStick, heading);
                            double theta = Math.Acos(cosTheta);
                            float s = Vector2.Dot(normRightStick, headingPerp) > 0.0f ? 1.0f : -1.0f;

                            if (theta > 0.0f)
                            {
                                Rotation += (float)(s * Math.Min(theta, elapsedTime * rotationRadiansPerSecond));
                            }
                        }
                        else
                        {
                            Vector2 normLeftStick = Vector2.Normalize(leftStick);
                            double cosTheta = Vector2.Dot(normLeftStick, heading);
                            double theta = Math.Acos(cosTheta);
                            float s = Vector2.Dot(normLeftStick, headingPerp) > 0.0f ? 1.0f : -1.0f;

                            if (theta > 0.0f)
                            {
                                Rotation += (float)(s * Math.Min(theta, elapsedTime * rotationRadiansPerSecond));
                            }
                        }
                        if (leftStick.LengthSquared() > 0.0f)
                        {
                            this.playerObject.PhysicsBody.SetActive();
                            // Holding X blocks the walking impulse, so the press that starts
                            // placement does not also push the player.
                            if (currentGamePadState.Buttons.X == ButtonState.Released)
                            {
                                Vector3 impulseVector = new Vector3(leftStick.X, 0, leftStick.Y) * 8;
                                if (impulseVector.Length() > 0.1f)
                                    this.playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);
                            }

                        }

                        if (this.playerObject.PhysicsBody.Velocity.Length() > 0.1f)
                        {
                            float x = this.playerObject.PhysicsBody.Velocity.X;
                            float y = this.playerObject.PhysicsBody.Velocity.Y;
                            float z = this.playerObject.PhysicsBody.Velocity.Z;
                            this.playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                        }
                    }

                    // Jumping stays available even while placing.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                        if (lastGamePadState.Buttons.A == ButtonState.Released)
                            if (this.playerObject.collision.Collisions.Count > 0 && this.playerObject.collision.Collisions[0].DirToBody0.Y > 0.5)
                                this.playerObject.PhysicsBody.ApplyWorldImpulse(85 * Vector3.Up);

                    #region change block models

                    // D-pad up and down wrap boxModelNumber through fortifications and reskin the
                    // preview with that item's model. The same presses also change the camera
                    // distance at the end of this method. The count check keeps the index read
                    // below off an empty list.
                    if (this.fortifications.Count > 0)
                    {

                        if (currentGamePadState.DPad.Up == ButtonState.Pressed)
                            if (lastGamePadState.DPad.Up == ButtonState.Released)
                            {
                                boxModelNumber++;
                                if (boxModelNumber >= fortifications.Count)
                                    boxModelNumber = 0;
                            }
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed)
                            if (lastGamePadState.DPad.Down == ButtonState.Released)
                            {
                                boxModelNumber--;
                                if (boxModelNumber < 0)
                                    boxModelNumber = fortifications.Count - 1;
                            }

                        this.movingBox.Model = this.fortifications[boxModelNumber].Model;
                    }
                    #endregion

                    #region placing blocks

                    // A fresh X press with nothing being placed starts placement in the grid cell
                    // about 4 units ahead, snapped as in DropTurret. That snapped position is
                    // stored as the block's starting point.
                    if (currentGamePadState.Buttons.X == ButtonState.Pressed && lastGamePadState.Buttons.X == ButtonState.Released &&
                        !this.playerObject.placingBlock && this.fortifications.Count > 0)
                    {
                        #region turn on placing a block

                        this.playerObject.placingBlock = true;
                        float xPos = ((int)((4 * heading.X + this.playerObject.PhysicsBody.Position.X) / 2.0f)) * 2;
                        float zPos = ((int)((4 * heading.Y + this.playerObject.PhysicsBody.Position.Z) / 2.0f)) * 2;
                        float yPos = ((int)(this.playerObject.PhysicsBody.Position.Y / 2.0f)) * 2 + 1.1f;
                        this.blockX = xPos;
                        this.blockY = yPos;
                        this.blockZ = zPos;


                        // Orientation and position are set before EnableBody. The box is then
                        // added to G.game.Components and woken; the cancel paths reverse both
                        // steps.
                        this.movingBox.PhysicsBody.SetOrientation(Matrix.Identity);
                        this.movingBox.PhysicsBody.Position = new Vector3(xPos, yPos, zPos);
                        this.movingBox.PhysicsBody.EnableBody();
                        G.game.Components.Add(movingBox);
                        this.movingBox.PhysicsBody.SetActive();
                        #endregion
                    }
                    else if (this.playerObject.placingBlock)
                        if (this.fortifications.Count > 0)
                        {
                            // actually place it
                            if (currentGamePadState.Buttons.X == ButtonState.Pressed && lastGamePadState.Buttons.X == ButtonState.Released)
                            {
                                // Placement succeeds only when the preview box has no contacts, so
                                // a cell overlapping something ignores the press. placingBlock
                                // stays set after a success, so further items can be placed.
                                this.movingBox.PhysicsBody.SetActive();
                                this.movingBox.PhysicsBody.SetOrientation(Matrix.Identity);
                                if (this.movingBox.PhysicsBody.CollisionSkin.Collisions.Count == 0)
                                {
                                    // Same snapping as the preview, so the item lands in the cell
                                    // the preview box shows.
                                    float xPos = ((int)((blockX) / 2.0f)) * 2;
                                    float zPos = ((int)((blockZ) / 2.0f)) * 2;
                                    float yPos = ((int)(blockY / 2.0f)) * 2 + 1.1f;
                                    this.fortifications[this.boxModelNumber].Place(new Vector3(xPos, yPos, zPos));
                                    // All BlockFortification entries share one stock. After a
                                    // block is placed, every block entry takes its Qty, so any
                                    // block type draws down the same count.
                                    if (this.fortifications[boxModelNumber] is BlockFortification)
                                    {
                                        foreach (Fortification f in this.fortifications)
                                            if (f is BlockFortification)
                                                f.Qty = this.fortifications[boxModelNumber].Qty;
                                    }
                                    // When stock runs out, a non-block item is removed and the
                                    // index steps back. For blocks, every block entry is removed
                                    // and the index returns to 0. If the list is then empty, the
                                    // next frame's count check ends placement.
                                    if (this.fortifications[boxModelNumber].Qty <= 0)
                                    {
                                        if (!(this.fortifications[boxModelNumber] is BlockFortification))
                                        {

                                            // Removing at index 0 would leave -1, hence the clamp.
                                            fortifications.RemoveAt(boxModelNumber--);
                                            if (boxModelNumber < 0)
                                                boxModelNumber = 0;
                                        }
                                        else
                                        {
                                            List<Fortification> toRemove = new List<Fortification>();
                                            foreach (Fortification f in this.fortifications)
                                                if (f is BlockFortification)
                                                    toRemove.Add(f);
                                            foreach (Fortification f in toRemove)
                                                this.fortifications.Remove(f);
                                            this.boxModelNumber = 0;
                                        }
                                    }
                                }
                            }
                            // cancel moving thing
                            else if (currentGamePadState.Buttons.B == ButtonState.Pressed && lastGamePadState.Buttons.B == ButtonState.Released)
                            {
                                // A fresh B press cancels placement, disabling the preview body
                                // and removing it from the components.
                                this.playerObject.placingBlock = false;
                                this.movingBox.PhysicsBody.DisableBody();
                                G.game.Components.Remove(movingBox);
                            }
                            else
                            {
                                #region position block with the analog sticks
                                // Both sticks move the stored position by 0.5 per frame at full
                                // deflection, not scaled by elapsed time. Left X and right X both
                                // move X, left Y moves Z (pushing up decreases Z) and right Y
                                // moves height. Starting at blockX 4, a full right push gives 4.5,
                                // 5, 5.5 and 6, and the snapped X only changes to 6 on the fourth
                                // frame.
                                this.blockX += 0.5f * currentGamePadState.ThumbSticks.Left.X;
                                this.blockZ -= 0.5f * currentGamePadState.ThumbSticks.Left.Y;
                                this.blockX += 0.5f * currentGamePadState.ThumbSticks.Right.X;
                                this.blockY += 0.5f * currentGamePadState.ThumbSticks.Right.Y;

                                float xPos = ((int)((blockX) / 2.0f)) * 2;
                                float zPos = ((int)((blockZ) / 2.0f)) * 2;
                                float yPos = ((int)(blockY / 2.0f)) * 2 + 1.1f;
                                #endregion

                                // Position is set every frame and velocity zeroed, so physics
                                // cannot carry the preview off its cell.
                                this.movingBox.PhysicsBody.Position = new Vector3(xPos, yPos, zPos);
                                this.movingBox.PhysicsBody.Velocity = Vector3.Zero;
                                this.movingBox.PhysicsBody.SetOrientation(Matrix.Identity);
                            }

                        }
                        else
                        {
                            // Placement ends once no fortifications remain.
                            this.playerObject.placingBlock = false;
                            this.movingBox.PhysicsBody.DisableBody();
                            G.game.Components.Remove(movingBox);
                        }
                    else
                        this.playerObject.placingBlock = false;
                    #endregion


                    this.playerObject.PhysicsBody.Orientation = Matrix.CreateRotationY((float)Math.PI - rotation);

                    break; // of case fortification

                #endregion

                #region first person shooter
                // First person: MoveInFpsMode handles movement, jumping and look, and the right
                // trigger past 0.75 fires. Zombies spawn and the round can end as in combat, but
                // without the beacon step. The D-pad changes weapon and stops the bike sound for
                // anything not named "Bike".
                case Round.GameMode.fpsCombat:
                    MoveInFpsMode(leftStick, rightStick, elapsedTime);


                    if (G.zombieCount < G.round.zombiesOnScreenAtOnce)
                        if (G.round.zombiesLeftToSpawn > 0)
                            new SpawnPointFinder();
                        else if (G.zombieCount <= 0)
                        {
                            if (G.roundDelay++ > 120)
                                G.round.EndRound();
                        }

                    #region fire weapon
                    if (currentGamePadState.Triggers.Right > 0.75f)
                        weapons[selectedWeapon].Fire(this.playerObject);
                    #endregion

                    if (currentGamePadState.DPad.Right == ButtonState.Pressed && lastGamePadState.DPad.Right == ButtonState.Released)
                    {
                        selectedWeapon++;
                        if (selectedWeapon >= weapons.Count)
                            selectedWeapon = 0;
                        if (weapons.Count > 1)
                        {
                            world.AudioManager.PlayCue("swapWeapon");
                            if (weapons[selectedWeapon].weaponName == "Bike")
                            {
                                world.AudioManager.PlayCue("chainSaw");
                                G.world.AudioManager.PlayBikeSound();
                            }
                            else
                                G.world.AudioManager.StopBikeSound();

                            world.AudioManager.PlayCue("swapWeapon");
                        }
                    }
                    else if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                        if (lastGamePadState.DPad.Left == ButtonState.Released)
                        {
                            selectedWeapon--;
                            if (selectedWeapon < 0)
                                selectedWeapon = weapons.Count - 1;
                            if (weapons.Count > 1)
                            {
                                world.AudioManager.PlayCue("swapWeapon");
                                if (weapons[selectedWeapon].weaponName == "Bike")
                                {
                                    world.AudioManager.PlayCue("chainSaw");
                                    G.world.AudioManager.PlayBikeSound();
                                }
                                else
                                    G.world.AudioManager.StopBikeSound();
                                world.AudioManager.PlayCue("swapWeapon");
                            }
                        }
                    this.playerObject.PhysicsBody.Orientation = Matrix.CreateRotationY((float)Math.PI - rotation);
                    break; // of FPS mode

                #endregion


                #region waiting mode
                // Waiting repeats the combat handling for each stance, including firing and
                // vehicles, but with no zombie spawning or round ending.
                case Round.GameMode.waiting:
                    int stance2 = G.world.ships[this.playerObject.owner].GetStance();

                    switch (stance2)
                    {
                        default:
                            // Same on-foot handling as the combat branch, including snapping to
                            // hard right-stick pushes, weapon drops, firing and entering cars.
                            if ((currentGamePadState.Buttons.RightShoulder != ButtonState.Pressed) && (currentGamePadState.Buttons.LeftShoulder != ButtonState.Pressed))
                            {
                            }
                            else if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                            {
                                pitch += smallMotorSpeed * elapsedTime * rotationRadiansPerSecond;
                                if (pitch > 0.8f)
                                    pitch = 0.8f;
                            }
                            else if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                            {
                                pitch -= smallMotorSpeed * elapsedTime * rotationRadiansPerSecond;
                                if (pitch < -0.4f)
                                    pitch = -0.4f;
                            }
                            else if ((currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed) && (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed))
                                pitch = 0.0f;

                            if (rightStick.LengthSquared() > 0.0f)
                            {
                                Vector2 normRightStick = Vector2.Normalize(rightStick);

                                double cosTheta = Vector2.Dot(normRightStick, heading);
                                double theta = Math.Acos(cosTheta);
                                float s = Vector2.Dot(normRightStick, headingPerp) > 0.0f ? 1.0f : -1.0f;

                                if (theta > 0.0f)
                                {
                                    if (rightStick.Length() > 0.75f)
                                        Rotation += (float)(theta * s);
                                    else
                                        Rotation += (float)(s * Math.Min(theta, elapsedTime * rotationRadiansPerSecond));
                                }
                            }
                            else
                            {
                                Vector2 normLeftStick = Vector2.Normalize(leftStick);
                                double cosTheta = Vector2.Dot(normLeftStick, heading);
                                double theta = Math.Acos(cosTheta);
                                float s = Vector2.Dot(normLeftStick, headingPerp) > 0.0f ? 1.0f : -1.0f;

                                if (theta > 0.0f)
                                {
                                    Rotation += (float)(s * Math.Min(theta, elapsedTime * rotationRadiansPerSecond));
                                }

                            }

                            if (leftStick.LengthSquared() > 0.0f)
                            {
                                this.playerObject.PhysicsBody.SetActive();
                                Vector3 impulseVector = new Vector3(leftStick.X, 0, leftStick.Y) * 8;
                                if (impulseVector.Length() > 0.1f)
                                    this.playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);

                            }

                            if (this.playerObject.PhysicsBody.Velocity.Length() > 0.1f)
                            {
                                float x = this.playerObject.PhysicsBody.Velocity.X;
                                float y = this.playerObject.PhysicsBody.Velocity.Y;
                                float z = this.playerObject.PhysicsBody.Velocity.Z;
                                this.playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                            }

                            if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                                if (lastGamePadState.Buttons.A == ButtonState.Released)
                                    if (this.playerObject.collision.Collisions.Count > 0 && this.playerObject.collision.Collisions[0].DirToBody0.Y > 0.5)
                                        this.playerObject.PhysicsBody.ApplyWorldImpulse(85 * Vector3.Up);

                            #region drop current weapon
                            if (currentGamePadState.Buttons.X == ButtonState.Pressed)
                                if (lastGamePadState.Buttons.X == ButtonState.Released)
                                    if (this.playerObject.carrying)
                                        this.playerObject.droppedAnObject = true;
                                    else if (selectedWeapon > 0)
                                    {
                                        this.weapons[selectedWeapon].DropMe(this.playerObject);
                                        this.weapons.RemoveAt(selectedWeapon--);
                                    }
                            #endregion

                            #region horizontal firing

                            if (currentGamePadState.ThumbSticks.Right.Length() > 0.75f)
                            {
                                this.playerObject.PhysicsBody.Orientation = Matrix.CreateRotationY((float)Math.PI - rotation);
                                weapons[selectedWeapon].Fire(this.playerObject);
                                this.playerObject.droppedAnObject = true;
                            }
                            #endregion

                            #region weapon change
                            if (currentGamePadState.DPad.Right == ButtonState.Pressed && lastGamePadState.DPad.Right == ButtonState.Released)
                            {
                                selectedWeapon++;
                                if (selectedWeapon >= weapons.Count)
                                    selectedWeapon = 0;
                                if (weapons.Count > 1)
                                {
                                    world.AudioManager.PlayCue("swapWeapon");

                                    if (weapons[selectedWeapon].weaponName == "Bike")
                                    {
                                        world.AudioManager.PlayCue("chainSaw");
                                        G.world.AudioManager.PlayBikeSound();
                                        this.playerObject.GetOnBike();
                                    }
                                }
                            }
                            else if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                                if (lastGamePadState.DPad.Left == ButtonState.Released)
                                {
                                    selectedWeapon--;
                                    if (selectedWeapon < 0)
                                        selectedWeapon = weapons.Count - 1;
                                    if (weapons.Count > 1)
                                    {
                                        world.AudioManager.PlayCue("swapWeapon");

                                        if (weapons[selectedWeapon].weaponName == "Bike")
                                        {
                                            world.AudioManager.PlayCue("chainSaw");
                                            G.world.AudioManager.PlayBikeSound();
                                            this.playerObject.GetOnBike();
                                        }
                                    }
                                }
                            #endregion
                            this.playerObject.PhysicsBody.Orientation = Matrix.CreateRotationY((float)Math.PI - rotation);

                            // switch to driving cars
                            if ((currentGamePadState.Buttons.Y == ButtonState.Pressed) && (lastGamePadState.Buttons.Y == ButtonState.Released))
                            {
                                if (!drivingVehicle)
                                {
                                    drivingVehicle = playerObject.GetInCar();
                                }
                            }

                            break;

                        #region driving a car

                        // Same driving controls as the combat branch.
                        case (int)G.WeaponStance.driving:

                            if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                                if (lastGamePadState.Buttons.LeftShoulder == ButtonState.Released)
                                    if (directionalControl)
                                        directionalControl = false;
                                    else
                                        directionalControl = true;

                            if (directionalControl)
                            {
                                Vector3 controllerInput = new Vector3(leftStick.X, 0f, -leftStick.Y);
                                controllerInput = Vector3.Transform(controllerInput, this.carObject.PhysicsBody.Orientation);

                                int flip = 1;
                                if (controllerInput.X < -0.75f)
                                    flip = -1;

                                controllerInput.X = controllerInput.Length() * flip;

                                this.carObject.Car.Steer = controllerInput.Z;

                                if ((currentGamePadState.Triggers.Left == 0) && (currentGamePadState.Triggers.Right == 0))
                                    this.carObject.Car.Accelerate = controllerInput.X;
                                else
                                    this.carObject.Car.Accelerate = (currentGamePadState.Triggers.Right - currentGamePadState.Triggers.Left);

                            }
                            else
                            {
                                this.carObject.Car.Steer = -leftStick.X;
                                this.carObject.Car.Accelerate = (currentGamePadState.Triggers.Right - currentGamePadState.Triggers.Left);
                            }

                            // brake
                            if (currentGamePadState.Buttons.X == ButtonState.Pressed)
                                this.carObject.Car.HBrake = 1;
                            else
                                this.carObject.Car.HBrake = 0;
                            if (currentGamePadState.ThumbSticks.Right.Length() > 0.75f)
                            {
                                this.carObject.OperateTurret(currentGamePadState.ThumbSticks.Right);
                            }
                            // turn off driving vehicle
                            if ((currentGamePadState.Buttons.Y == ButtonState.Pressed) && (lastGamePadState.Buttons.Y == ButtonState.Released))
                            {
                                if (drivingVehicle)
                                {
                                    drivingVehicle = playerObject.GetOutOfCar();
                                }
                            }
                            break;
                        #endregion

                        #region driving a bicycle

                        // Same bike controls and orientation setting as the combat branch.
                        case (int)G.WeaponStance.onBike:
                            Vector2 steerStick = Vector2.Normalize(leftStick);
                            double steerTheta = Math.Acos(Vector2.Dot(steerStick, heading));
                            float steerSign = Vector2.Dot(steerStick, headingPerp) > 0.0f ? 1.0f : -1.0f;
                            if (steerTheta > 0.0f)
                                Rotation += (float)(steerSign * Math.Min(steerTheta, elapsedTime * rotationRadiansPerSecond));

                            if (leftStick.LengthSquared() > 0.0f)
                            {
                                this.playerObject.PhysicsBody.SetActive();
                                Vector3 impulseVector = new Vector3(leftStick.X, 0, leftStick.Y) * 30;
                                if (impulseVector.Length() > 0.1f)
                                    this.playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);

                            }

                            if (this.playerObject.PhysicsBody.Velocity.Length() > 0.1f)
                            {
                                float x = this.playerObject.PhysicsBody.Velocity.X;
                                float y = this.playerObject.PhysicsBody.Velocity.Y;
                                float z = this.playerObject.PhysicsBody.Velocity.Z;
                                this.playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                            }


                            #region weapon change
                            if (currentGamePadState.DPad.Right == ButtonState.Pressed && lastGamePadState.DPad.Right == ButtonState.Released)
                            {
                                selectedWeapon++;
                                if (selectedWeapon >= weapons.Count)
                                    selectedWeapon = 0;
                                if (weapons.Count > 1)
                                {
                                    world.AudioManager.StopBikeSound();
                                    world.AudioManager.PlayCue("swapWeapon");

                                    if (weapons[selectedWeapon].weaponName == "Bike")
                                    {
                                        world.AudioManager.PlayCue("chainSaw");
                                        G.world.AudioManager.PlayBikeSound();
                                    }
                                }
                            }
                            else if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                                if (lastGamePadState.DPad.Left == ButtonState.Released)
                                {
                                    selectedWeapon--;
                                    if (selectedWeapon < 0)
                                        selectedWeapon = weapons.Count - 1;
                                    if (weapons.Count > 1)
                                    {
                                        world.AudioManager.StopBikeSound();
                                        world.AudioManager.PlayCue("swapWeapon");

                                        if (weapons[selectedWeapon].weaponName == "Bike")
                                        {
                                            world.AudioManager.PlayCue("chainSaw");
                                            G.world.AudioManager.PlayBikeSound();
                                        }
                                    }
                                }
                            #endregion

                            #region horizontal firing
                            Quaternion currentOrientationQuat = Quaternion.CreateFromRotationMatrix(this.playerObject.PhysicsBody.Orientation);
                            Quaternion targetOrientationQuat = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationY((float)Math.PI - rotation));

                            currentOrientationQuat = Quaternion.Lerp(currentOrientationQuat, targetOrientationQuat, 0.2f);
                            currentOrientationQuat = Quaternion.CreateFromYawPitchRoll((float)Math.PI - rotation, 0, 0f);
                            this.playerObject.PhysicsBody.Orientation = Matrix.CreateFromQuaternion(currentOrientationQuat);
                            this.playerObject.PhysicsBody.OldOrientation = this.playerObject.PhysicsBody.Orientation;
                            #endregion
                            break;
                        #endregion
                    }
                    break;
                #endregion
            }

            #region camera zooming managament stuff
            // Fresh D-pad presses adjust the camera in every mode: down calls
            // ChangeMinDistance(false) and up calls it with true.
            if (currentGamePadState.DPad.Down == ButtonState.Pressed)
                if (lastGamePadState.DPad.Down == ButtonState.Released)
                    G.camera.ChangeMinDistance(false);

            if (currentGamePadState.DPad.Up == ButtonState.Pressed)
                if (lastGamePadState.DPad.Up == ButtonState.Released)
                    G.camera.ChangeMinDistance(true);
            #endregion
        }

        /// <summary>
        /// Polls the pad for shop screens and returns the state; currentGamePadState and
        /// lastGamePadState are left untouched.
        /// </summary>
        public GamePadState ProcessShopInput()
        {
            currentShopGamePadState = GamePad.GetState(playerIndex);
            return currentShopGamePadState;
        }

        /// <summary>
        /// First-person movement applies stick pushes in the body's own frame rather than along
        /// world axes. On foot, the left stick walks and the right stick turns and pitches. On the
        /// bike only forward and back push, and both sticks' X turn.
        /// </summary>
        private void MoveInFpsMode(Vector2 leftStick, Vector2 rightStick, float elapsedTime)
        {
            #region left stick horizontal movement

            int stance = G.world.ships[this.playerObject.owner].GetStance();
            
            switch (stance)
            {
                // default
                default:
                    if (leftStick.LengthSquared() > 0.0f)
                    {
                        playerObject.PhysicsBody.SetActive();
                        // The stick is negated and rotated by the body orientation, so the push is
                        // relative to the body's orientation, at 8 per unit as in third person.
                        Vector3 impulseVector = new Vector3(-leftStick.X, 0, -leftStick.Y) * 8;
                        impulseVector = Vector3.Transform(impulseVector, playerObject.PhysicsBody.Orientation);

                        if (impulseVector.Length() > 0.1f)
                            playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);

                    }
                    Vector3 vel = playerObject.PhysicsBody.Velocity;

                    if (vel.Length() > 0.1f)
                    {
                        float x = playerObject.PhysicsBody.Velocity.X;
                        float y = playerObject.PhysicsBody.Velocity.Y;
                        float z = playerObject.PhysicsBody.Velocity.Z;
                        playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                    }

                    // The jump gate here is vertical speed under 0.1 (its square under 0.01)
                    // instead of a contact check.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                        if (lastGamePadState.Buttons.A == ButtonState.Released)
                            if (playerObject.PhysicsBody.Velocity.Y * playerObject.PhysicsBody.Velocity.Y < 0.01)
                                playerObject.PhysicsBody.ApplyWorldImpulse(85 * Vector3.Up);

                    // Right stick X turns at up to 6 rad/s. Right stick Y, already flipped,
                    // changes pitch at the same rate, clamped between -0.4 and 0.8. A full upward
                    // push lowers pitch by 0.1 per 1/60 s frame until it reaches -0.4.
                    Rotation += rightStick.X * elapsedTime * rotationRadiansPerSecond;

                    pitch += rightStick.Y * elapsedTime * rotationRadiansPerSecond;
                    if (pitch > 0.8f)
                        pitch = 0.8f;
                    else if (pitch < -0.4f)
                        pitch = -0.4f;
                    break;

                // riding a bicycle
                case (int)G.WeaponStance.onBike:
                    // Pitch is reset every frame on the bike. Only the left stick's Y pushes, at
                    // 30 per unit, along the body's own axis.
                    pitch = 0.0f;
                    if (leftStick.LengthSquared() > 0.0f)
                    {
                        playerObject.PhysicsBody.SetActive();
                        Vector3 impulseVector = new Vector3(0, 0, -leftStick.Y) * 30;
                        impulseVector = Vector3.Transform(impulseVector, playerObject.PhysicsBody.Orientation);

                        if (impulseVector.Length() > 0.1f)
                            playerObject.PhysicsBody.ApplyWorldImpulse(impulseVector);

                    }
                    if (playerObject.PhysicsBody.Velocity.Length() > 0.1f)
                    {
                        float x = playerObject.PhysicsBody.Velocity.X;
                        float y = playerObject.PhysicsBody.Velocity.Y;
                        float z = playerObject.PhysicsBody.Velocity.Z;
                        playerObject.PhysicsBody.ApplyWorldImpulse(0.5f * new Vector3(-x, 0, -z));
                    }

                    // The turn rate adds both sticks' X, so both held fully right turn 12 radians
                    // per second.
                    Rotation += (rightStick.X + leftStick.X) * elapsedTime * rotationRadiansPerSecond;
                    break;
            }
            #endregion
        }
        /// <summary>
        /// Key and button shortcuts. A fresh left-stick click destroys every zombie for 50 score
        /// each. D1 gives every ship a full set of weapons, at most once per 300 calls. A fresh D2
        /// press gives ship 0 the three turret fortifications and each ship one block fortification
        /// per box model.
        /// </summary>
        private void DoDebugStuff()
        {
            if (currentGamePadState.Buttons.LeftStick == ButtonState.Pressed)
                if (lastGamePadState.Buttons.LeftStick == ButtonState.Released)
                {
                    // Zombies are copied into a list first, so anything BombZombie does to
                    // G.game.Components cannot disturb the enumeration.
                    List<ZombieObject> toKill = new List<ZombieObject>();
                    foreach (GameComponent gc in G.game.Components)
                    {
                        if (gc is ZombieObject)
                        {
                            toKill.Add((ZombieObject)gc);
                        }
                    }

                    foreach (ZombieObject zo in toKill)
                    {
                        score += 50;
                        zo.BombZombie();
                    }
                }

            KeyboardState keyDebugState = Keyboard.GetState();

            // insta-gun
            if (delay > 0)
                delay--;

            if (keyDebugState.IsKeyDown(Keys.D1) && delay <= 0)
            {
                delay = 300;
                // Adds to all four ships without ownership checks, so repeated grants add
                // duplicate entries.
                for (int i = 0; i < 4; i++)
                {
                    G.world.ships[i].weapons.Add(new UziWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new ShotgunWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new AssaultRifleWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new FlameThrowerWeapon(G.world.ships[i]));

                    G.world.ships[i].weapons.Add(new MagnumWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new RpgWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new ClusterBombWeapon(G.world.ships[i]));

                    G.world.ships[i].weapons.Add(new AK47Weapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new PlasmaGunWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new PlasmaRifleWeapon(G.world.ships[i]));

                    G.world.ships[i].weapons.Add(new MinigunWeapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new M240Weapon(G.world.ships[i]));
                    G.world.ships[i].weapons.Add(new AirStrikeWeapon(G.world.ships[i]));
                }

            }

            // insta-turret
            if (keyDebugState.IsKeyDown(Keys.D2) && (oldKeyboardState.IsKeyUp(Keys.D2)))
            {
                int i = 0;
                G.world.ships[i].fortifications.Add(new TurretFortification(G.world.ships[i], G.genericTurretModel, "Turret"));
                G.world.ships[i].fortifications.Add(new RocketTurretFortification(G.world.ships[i], G.genericTurretModel, "Rocket Turret"));
                G.world.ships[i].fortifications.Add(new FlameTurretFortification(G.world.ships[i], G.genericTurretModel, "Flame Turret"));
                // Names follow the box model index, and models past index 3 get an empty name.
                // Blocks are only added while G.game.Components holds fewer than 180 entries.
                for (int j = 0; j < G.boxModels.Count; j++)
                {
                    string name = "";
                    switch (j)
                    {
                        case 0:
                            name = "Red Brick";
                            break;
                        case 1:
                            name = "Shrub";
                            break;
                        case 2:
                            name = "White Brick";
                            break;
                        case 3:
                            name = "Grey Brick";
                            break;
                    }
                    if (G.game.Components.Count < 180)
                        for (int k = 0; k < 4; k++)
                            G.world.ships[k].fortifications.Add(new BlockFortification(G.world.ships[k], G.boxModels[j], name));
                }
            }
        }
        #endregion
    }
}
