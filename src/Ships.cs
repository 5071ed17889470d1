/*
 * Defines the weapons a player fires. The base Fire spawns a gravity-free bullet along the
 * player's facing, while two subclasses set their own icon, stance, delay and sound, add the
 * ship's pitch to the aim and supply DropMe. Update must run each frame to count timeToNextFire
 * down. Fire refuses while that timer is above zero or while the player's gettingAttackedByRex
 * flag is set, then resets it to fireDelay. The static Cost and Name tables share one integer
 * index, so Cost(6) and Name(6) describe the same item.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using JigLibX.Vehicles;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;
namespace Aoob2 {
    /// <summary>
    /// fireDelay starts at 0 here, so a subclass that leaves it unset can fire on every call.
    /// </summary>
    public abstract class Weapon {
        public int weaponIndex;
        protected Ship owner;
        /// <summary>
        /// timeToNextFire is in the units of the elapsedTime given to Update, and 0 means ready to
        /// fire.
        /// </summary>
        protected float timeToNextFire, fireDelay;
        public G.WeaponStance weaponStance = G.WeaponStance.handGun;
        public int damageAmount = 1000;
        public Rectangle iconRectangle = new Rectangle(0, 64, 64, 64);
        public string weaponName = "no name";
        public abstract void DropMe(PlayerObject playerObject);
        /// <summary>
        /// If left empty, Fire plays no sound.
        /// </summary>
        protected string fireCueName = string.Empty;
        /// <summary>
        /// Every weapon plays the same cue and returns the handgun stance, whatever its own
        /// weaponStance is.
        /// </summary>
        public G.WeaponStance SwapWeapon() {
            G.world.AudioManager.PlayCue("swapWeapon");
            return G.WeaponStance.handGun;
        }
        public Weapon(Ship owner) {
            if (owner == null)
                throw new ArgumentNullException("owner");
            this.owner = owner;
        }
        /// <summary>
        /// Indexes outside 0 to 17 keep the 100000000 default, far above every listed cost.
        /// </summary>
        public static int Cost(int i) {
            int cost = 100000000;
            switch (i) {
                case 0:
                    cost = 600;
                    break;
                case 1:
                    cost = 400;
                    break;
                case 2:
                    cost = 1800;
                    break;
                case 3:
                    cost = 2400;
                    break;
                case 4:
                    cost = 800;
                    break;
                case 5:
                    cost = 2900;
                    break;
                case 6:
                    cost = 3600;
                    break;
                case 7:
                    cost = 3800;
                    break;
                case 8:
                    cost = 400;
                    break;
                case 9:
                    cost = 4000;
                    break;
                case 10:
                    cost = 1000;
                    break;
                case 11:
                    cost = 1000;
                    break;
                case 12:
                    cost = 1000;
                    break;
                case 13:
                    cost = 4600;
                    break;
                case 14:
                    cost = 5200;
                    break;
                case 15:
                    cost = 4800;
                    break;
                case 16:
                    cost = 2000;
                    break;
                case 17:
                    cost = 6000;
                    break;
            }
            return cost;
        }
        /// <summary>
        /// Indexes outside 0 to 17 return an empty string.
        /// </summary>
        public static string Name(int i) {
            string name = "";
            switch (i) {
                case 0:
                    name = "Uzi";
                    break;
                case 1:
                    name = "Shotgun";
                    break;
                case 2:
                    name = "Flame Thrower";
                    break;
                case 3:
                    name = "AK47";
                    break;
                case 4:
                    name = "Magnum";
                    break;
                case 5:
                    name = "Assault Rifle";
                    break;
                case 6:
                    name = "RPG";
                    break;
                case 7:
                    name = "Plasma Hand Gun";
                    break;
                case 8:
                    // The embedded newline makes this name print on two lines.
                    name = "Instant\nFirst Aid";
                    break;
                case 9:
                    name = "M240";
                    break;
                case 10:
                    name = "Flame Turret";
                    break;
                case 11:
                    name = "Gun Turret";
                    break;
                case 12:
                    name = "Missile Turret";
                    break;
                case 13:
                    name = "Minigun";
                    break;
                case 14:
                    name = "Cluster Bomb";
                    break;
                case 15:
                    name = "Plasma Rifle";
                    break;
                case 16:
                    name = "Air Strike";
                    break;
                case 17:
                    name = "Chainsaw Bike";
                    break;
            }
            return name;
        }
        /// <summary>
        /// With fireDelay 0.25 and steps of 0.1, the timer goes 0.15, 0.05, then clamps to 0, so
        /// the next shot is allowed after the third update.
        /// </summary>
        public virtual void Update(float elapsedTime) {
            if (this.timeToNextFire > 0)
                this.timeToNextFire = MathHelper.Max(this.timeToNextFire - elapsedTime, 0);
        }
        public virtual void Fire(PlayerObject playerObject) {
            if (this.timeToNextFire > 0 || playerObject.gettingAttackedByRex == true)
                return;

            // Because the timer is reset before the bullet is built, a second call in the same
            // frame is rejected whenever fireDelay is above zero.
            this.timeToNextFire = this.fireDelay;

            Vector3 position = playerObject.PhysicsBody.Position;
            Vector3 heading = Vector3.Backward;
            // Vector3.Backward is (0,0,1). Rotated by the body orientation it becomes the facing
            // direction in world space, so the base shot ignores pitch.
            heading = Vector3.Transform(heading, playerObject.PhysicsBody.Orientation);
            // The spawn point sits one heading length ahead of the body position and 1.2 units up.
            position += (heading) + 1.2f * Vector3.Up;

            BulletObject bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f),Matrix.Identity, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * heading;
            // Without gravity the bullet travels in a straight line at G.bulletSpeed. Its tiny
            // mass keeps small the impulse it gives anything it hits.
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.0001f;
            G.game.Components.Add(bullet);

            if (!string.IsNullOrEmpty(this.fireCueName))
                this.owner.World.AudioManager.PlayFire(this.fireCueName);
        }
    }
    class FlameThrowerWeapon : Weapon {
        private const float mineSpawnDistance = 8f;
        public FlameThrowerWeapon(Ship owner)
            : base(owner) {
            iconRectangle = new Rectangle(64, 128, 64, 64);
            weaponIndex = 7;
            weaponStance = G.WeaponStance.rifle;
            weaponName = "Flame Thrower";
            fireDelay = 0.25f;
            fireCueName = "rocketFire";
        }
        public override void Fire(PlayerObject playerObject) {
            if (this.timeToNextFire > 0 || playerObject.gettingAttackedByRex == true)
                return;

            this.timeToNextFire = this.fireDelay;

            Vector3 position = playerObject.PhysicsBody.Position;
            Vector3 heading = Vector3.Backward;
            // CreateRotationX(pitch) applies first, tilting the forward vector up or down about
            // the local X axis, and the body orientation then turns it into world space. The pitch
            // is read from the ship stored at the player's owner index.
            heading = Vector3.Transform(heading, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            position += (heading) + 1.4f * Vector3.Up;
            // The flame gets no model and no damage argument, and it moves at a fixed speed of 12
            // instead of G.bulletSpeed.
            FlameObject bullet = new FlameObject(playerObject.owner, G.game, null, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position);
            bullet.PhysicsBody.Velocity = 12f * heading;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);
            if (!string.IsNullOrEmpty(this.fireCueName))
                this.owner.World.AudioManager.PlayFire(this.fireCueName);
        }
        public override void DropMe(PlayerObject playerObject) {
            // The pickup appears 1 unit up and 2 along the player's facing, and the rotated
            // (0,6,9) velocity throws it up and forward. Model slot 7 and the flameThrower choice
            // tie it to this weapon.
            PickUpObject nItem = new PickUpObject(G.game, playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation), G.weaponModels[7], G.weaponChoices.flameThrower);
            nItem.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(nItem);
        }
    }
    class UziWeapon : Weapon {
        private const float mineSpawnDistance = 8f;
        public UziWeapon(Ship owner)
            : base(owner) {
            iconRectangle = new Rectangle(192, 0, 64, 64);
            weaponIndex = 1;
            weaponStance = G.WeaponStance.handGun;
            weaponName = "Uzi";

            fireDelay = 0.25f;
            fireCueName = "pistol";
        }
        public override void Fire(PlayerObject playerObject) {
            if (this.timeToNextFire > 0 || playerObject.gettingAttackedByRex == true)
                return;

            this.timeToNextFire = this.fireDelay;

            Vector3 position = playerObject.PhysicsBody.Position;
            Vector3 heading = Vector3.Backward;
            heading = Vector3.Transform(heading, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch)*playerObject.PhysicsBody.Orientation);
            // Like the flame thrower, the Uzi spawns its shot 1.4 units up instead of the base
            // 1.2.
            position += (heading) + 1.4f * Vector3.Up;
            // Stretched to 2.5 along Z and given the body orientation, the bullet's long axis lies
            // along the facing. It does not tilt with pitch, though its velocity does.
            BulletObject bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 2.5f), playerObject.PhysicsBody.Orientation, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * heading;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);

            if (!string.IsNullOrEmpty(this.fireCueName))
                this.owner.World.AudioManager.PlayFire(this.fireCueName);
        }
        public override void DropMe(PlayerObject playerObject) {
            // Same throw as the flame thrower's drop, using model slot 1 and the uzi choice.
            PickUpObject nItem = new PickUpObject(G.game, playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation), G.weaponModels[1],G.weaponChoices.uzi);
            nItem.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(nItem);
        }
    }
}
