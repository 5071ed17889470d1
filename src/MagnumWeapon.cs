/*
 * Defines the Magnum handgun. Fire launches one MagnumBulletObject along the pitched aim of the
 * player, and DropMe throws a magnum pickup forward. Both follow the same steps as M240Weapon but
 * use a longer cooldown and higher damage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class MagnumWeapon : Weapon
    {
        public MagnumWeapon(Ship owner) : base(owner)
        {
            // The icon cell starts at x = 192 and y = 64 and is 64 by 64.
            iconRectangle = new Rectangle(128 + 2 * 32, 2 * 32, 2 * 32, 2 * 32);
            weaponIndex = 5;
            weaponStance = G.WeaponStance.handGun;
            weaponName = "Magnum";
            // A full second passes between shots, set against a high damage of 5000.
            fireDelay = 1.0f;
            fireCueName = "magnum";

            damageAmount = 5000;
        }


        public override void Fire(PlayerObject playerObject)
        {
            if (timeToNextFire > 0 || playerObject.gettingAttackedByRex) 
                return;

            timeToNextFire = fireDelay;

            Vector3 worldTranslation = playerObject.PhysicsBody.Position;
            Vector3 tipLocation = Vector3.Backward;
            // The forward Backward vector is pitched by the ship and then turned by the player's
            // orientation, so it stays a unit vector.
            tipLocation = Vector3.Transform(tipLocation,
                Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            worldTranslation += tipLocation + 1.4f*Vector3.Up;

            MagnumBulletObject bullet = new MagnumBulletObject(playerObject.owner, G.game, G.sphere, new Vector3(.5f, .5f, .5f),
                Matrix.Identity, worldTranslation, damageAmount);
            // Speed equals bulletSpeed because tipLocation has length one; with no gravity and a
            // tiny mass, the bullet flies straight.
            bullet.PhysicsBody.Velocity = G.bulletSpeed * (tipLocation);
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
            // velocity (0,6,9); model index 5 matches weaponIndex.
            PickUpObject p = new PickUpObject(G.game, (playerObject.PhysicsBody.Position + (Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation))), G.weaponModels[5], G.weaponChoices.magnum); 
            p.PhysicsBody.Velocity = (Vector3.Transform(new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation));
            G.game.Components.Add(p);
        }

    }
}
