/*
 * Defines the M240 rifle. Fire spawns a BulletObject along the player's aim, together with muzzle
 * fire and smoke particles and a sound cue. DropMe throws a pickup that holds this weapon back
 * into the world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class M240Weapon : Weapon
    {
        const float mineSpawnDistance = 8;

        public M240Weapon(Ship owner)
            : base(owner)
        {
            // The icon cell in the sheet starts at x = 192 and y = 192 and is 64 by 64.
            iconRectangle = new Rectangle(64 + 4 * 32, 64 + 4 * 32, 2 * 32, 2 * 32);
            weaponIndex = 13;
            weaponStance = G.WeaponStance.rifle;
            weaponName = "M240";
            fireDelay = 0.2f;
            fireCueName = "tiger";
            damageAmount = 3400;
        }


        public override void Fire(PlayerObject playerObject)
        {
            // The weapon won't fire while the cooldown is running or while gettingAttackedByRex is
            // set; each shot resets the cooldown to fireDelay (0.2).
            if (timeToNextFire > 0 || playerObject.gettingAttackedByRex) 
                return;

            timeToNextFire = fireDelay;


            Vector3 worldTranslation = playerObject.PhysicsBody.Position;
            Vector3 tipLocation = Vector3.Backward;
            // Backward is tilted by the ship's pitch and then turned by the player's orientation,
            // which gives a unit aim vector.
            tipLocation = Vector3.Transform(tipLocation,
                Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            worldTranslation += tipLocation + 1.4f*Vector3.Up;

            BulletObject bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(.5f, .5f, .5f),
                Matrix.Identity, worldTranslation, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * (tipLocation);

            // The muzzle effects start at the bullet and move at a fifth of its velocity.
            G.fireParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity / 5);
            G.smokeParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity / 5);

            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);

            if (!String.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }
        }

        public override void DropMe(PlayerObject playerObject)
        {
            // The pickup appears at (0,1,2) in the player's local frame and is thrown with local
            // velocity (0,6,9); model index 13 matches weaponIndex.
            PickUpObject p = new PickUpObject(G.game, (playerObject.PhysicsBody.Position + (Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation))), G.weaponModels[13], G.weaponChoices.m240); 
            p.PhysicsBody.Velocity = (Vector3.Transform(new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation));
            G.game.Components.Add(p);
        }

    }
}
