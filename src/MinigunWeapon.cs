/*
 * Minigun that shoots quick, gravity-free bullets along the owning ship's aimed direction, and
 * when dropped throws a minigun pickup away from the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class MinigunWeapon : Weapon
    {
        const float mineSpawnDistance = 8;

        public MinigunWeapon(Ship owner)
            : base(owner)
        {
            // Weapon index 11 is also the index DropMe uses into G.weaponModels for the pickup.
            this.iconRectangle = new Rectangle(64, 192, 64, 64);
            this.weaponIndex = 11;
            this.weaponStance = G.WeaponStance.rifle;

            this.weaponName = "Minigun";
            this.fireDelay = 0.15f;
            this.fireCueName = "tiger";
            this.damageAmount = 3400;
        }

        public override void Fire(PlayerObject playerObject)
        {
            // A shot happens only once the cooldown set below has run out, and never while
            // playerObject.gettingAttackedByRex is set.
            if (timeToNextFire > 0 || playerObject.gettingAttackedByRex)
                return;

            timeToNextFire = this.fireDelay;

            Vector3 spawnPosition = playerObject.PhysicsBody.Position;

            Vector3 fireDirection = Vector3.Backward;
            // The aim starts as Vector3.Backward (0,0,1), is tilted by the ship's pitch about X,
            // then turned by the body's orientation, in that order.
            fireDirection = Vector3.Transform(fireDirection,
                Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) *
                playerObject.PhysicsBody.Orientation);

            // The bullet starts one unit along the aim and 1.4 units (2 × 0.7) above the player's
            // body position.
            spawnPosition += fireDirection + 2f * Vector3.Up * .7f;
            BulletObject bulletObject = new BulletObject(playerObject.owner,
                G.game, G.sphere, new Vector3(.5f, .5f, .5f), Matrix.Identity,
                spawnPosition, damageAmount);
            bulletObject.PhysicsBody.Velocity = G.bulletSpeed * fireDirection;

            G.fireParticles.AddParticle(bulletObject.PhysicsBody.Position, 
                bulletObject.PhysicsBody.Velocity / 5);
 
            G.smokeParticles.AddParticle(bulletObject.PhysicsBody.Position, 
                bulletObject.PhysicsBody.Velocity / 5);
            // Without gravity the bullet flies straight, and the tiny mass keeps its momentum near
            // zero.
            bulletObject.PhysicsBody.ApplyGravity = false;
            bulletObject.PhysicsBody.Mass = .001f;

            G.game.Components.Add(bulletObject);

            if (!string.IsNullOrEmpty(fireCueName))
                owner.World.AudioManager.PlayFire(fireCueName);
        }

        public override void DropMe(PlayerObject playerObject)
        {
            PickUpObject pickUpObject = new PickUpObject(G.game,
                playerObject.PhysicsBody.Position + Vector3.Transform(
                new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation),
                G.weaponModels[11], G.weaponChoices.minigun);
            // The pickup appears 1 up and 2 along the player's local +Z and is thrown 6 up and 9
            // along that same axis.
            pickUpObject.PhysicsBody.Velocity = Vector3.Transform(
                new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
        }
    }
}
