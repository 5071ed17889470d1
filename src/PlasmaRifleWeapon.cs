/*
 * A rifle weapon that fires a gravity-free laser along the player's aim every 0.4 seconds and
 * plays a fire cue. Fire starts the cooldown, and it computes the aim from the ship's pitch and
 * the body orientation. DropMe throws a plasma-rifle pickup forward and up from the player.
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
    class PlasmaRifleWeapon : Weapon
    {
        
        private const float mineSpawnDistance = 8f;
        public PlasmaRifleWeapon(Ship owner)
            : base(owner)
        {
            // Source rectangle of this weapon's icon: 64 by 64 at (0, 192).
            iconRectangle = new Rectangle(0, 192, 64, 64);
            // Index 10 also selects G.weaponModels[10] for the dropped pickup.
            weaponIndex = 10;
            weaponStance = G.WeaponStance.rifle;
            weaponName = "Plasma Rifle";
          
            // 0.8 * 0.5 gives 0.4 seconds between shots.
            fireDelay = 0.8f * 0.5f;
            fireCueName = "rocketFire";
            damageAmount = 5400;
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
            // The aim is (0, 0, 1), pitched by the ship's pitch and then turned by the body
            // orientation.
            direction = Vector3.Transform(direction, Matrix.CreateRotationX
                (G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);

            // The spawn point is one unit along the aim plus 1.4 straight up in world space, not
            // rotated by pitch or facing.
            position += direction + 1.4f * Vector3.Up;

            LaserObject laserObject =
                new LaserObject(1, playerObject.owner, G.game, G.smallLaserBeamModel,
                    new Vector3(0.5f, 0.5f, 0.5f), Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch)
                    * playerObject.PhysicsBody.Orientation,
                    position,
                    damageAmount
                    );

            // The laser moves at a fixed 25 units per second along the aim; it has no gravity and
            // a mass of 0.001.
            laserObject.PhysicsBody.Velocity = 25f * direction;
            laserObject.PhysicsBody.ApplyGravity = false;
            laserObject.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(laserObject);
            if (!String.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }
        }

        public override void DropMe(PlayerObject playerObject)
        {
            // The pickup appears 1 up and 2 along the firing axis in the player's frame, using
            // orientation only and no pitch.
            PickUpObject pickUpObject =
                new PickUpObject(G.game,
                playerObject.PhysicsBody.Position
                + Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation),
                G.weaponModels[10],
                G.weaponChoices.plasmaRifle);

            // The throw velocity (0, 6, 9) is turned by the same orientation, so the pickup is
            // tossed upward and ahead of the player.
            pickUpObject.PhysicsBody.Velocity =
                Vector3.Transform(new Vector3(0, 6, 9),
                    playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
        }
    }
}
