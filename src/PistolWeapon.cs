/*
 * A handgun weapon that fires a gravity-free bullet along the player's aim, at most once every
 * half second, and plays a fire cue. Fire starts the cooldown and builds the bullet's pose from
 * the ship's pitch and the body orientation. Dropping the pistol leaves no pickup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Math;

namespace Aoob2
{
    class PistolWeapon : Weapon
    {
        
        private const float mineSpawnDistance = 8f;
        public PistolWeapon(Ship owner)
            : base(owner)
        {
            // Source rectangle of this weapon's icon: 64 by 64 at (128, 0).
            iconRectangle = new Rectangle(128, 0, 64, 64);
            weaponIndex = 0;
            weaponStance = G.WeaponStance.handGun;
            damageAmount = 2000;
            weaponName = "Pistol";

            fireDelay = .5f;
            fireCueName = "pistol";
        }

        public override void Fire(PlayerObject playerObject)
        {
            
            
                // weapon cannot fire until player becomes unstunned
            if (timeToNextFire > 0f || playerObject.gettingAttackedByRex)
            {
                return;
            }
            // Starts the cooldown; Fire returns at once while timeToNextFire is above zero or
            // while the player is under a Rex attack.
            timeToNextFire = fireDelay;
            Vector3 position = playerObject.PhysicsBody.Position;

            Vector3 direction = Vector3.Backward;
            // The aim is Vector3.Backward (0, 0, 1), pitched about X by the ship's pitch and then
            // turned by the body orientation.
            direction = Vector3.Transform(direction, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            // The muzzle point is one unit along the aim, plus (-0.3, 1.2, 0) rotated the same
            // way, so it follows both pitch and facing.
            position += direction + Vector3.Transform(new Vector3(-.3f, 1.2f, 0), Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);

            BulletObject bulletObject =
                new BulletObject(playerObject.owner, G.game, G.sphere,
                    new Vector3(0.5f, 0.5f, 2.5f),
                    Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch)
                    * playerObject.PhysicsBody.Orientation,
                    position,
                    damageAmount);


            // Speed comes from G.bulletSpeed; with gravity off, the bullet keeps this
            // straight-line velocity, and its mass is set to 0.001.
            bulletObject.PhysicsBody.Velocity = G.bulletSpeed * direction;

            bulletObject.PhysicsBody.ApplyGravity = false;
            bulletObject.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bulletObject);
            if (!String.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }

        }

        /// <summary>
        /// Empty: dropping the pistol spawns nothing.
        /// </summary>
        public override void DropMe(PlayerObject playerObject)
        {
        }
    }
}
