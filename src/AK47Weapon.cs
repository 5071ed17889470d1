/*
 * Gives a player a rifle that fires fast straight-flying bullets and can be thrown away as a
 * pickup. Fire does nothing while timeToNextFire is above zero or the player is held by a Rex
 * attack, and each shot resets the wait to fireDelay. The shot starts just in front of the player
 * and follows the ship's pitch and the body's facing. The shot also spawns fire and smoke
 * particles and plays the fire cue. DropMe spawns a pickup tied to the AK47 choice that is thrown
 * forward and upward from the player.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using JigLibX.Collision;
using JigLibX.Geometry;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class AK47Weapon : Weapon
    {

        const float mineSpawnDistance = 8;

        public AK47Weapon(Ship owner)
            : base(owner)
        {
            // Picks the 64-by-64 region at (64, 64) of the icon image.
            iconRectangle = new Rectangle(64, 64, 64, 64);
            weaponIndex = 3;
            weaponStance = G.WeaponStance.rifle;
            weaponName = "AK47";
            fireDelay = .3f;
            fireCueName = "tiger";
            // Works out to 3400, which is handed to every bullet this weapon spawns.
            damageAmount = 34 * 100;
        }

        public override void Fire(PlayerObject playerObject)
        {
            // Both guards return before the delay is reset, so a blocked shot does not start a new
            // wait.
            if (timeToNextFire > 0 || playerObject.gettingAttackedByRex)
            {
                return;
            }

            timeToNextFire = fireDelay;

            Vector3 startPosition = playerObject.PhysicsBody.Position;
            Vector3 offset = Vector3.Backward;
            // Backward is tilted by the ship's pitch about X, then turned by the body orientation,
            // so the shot follows where the player aims; rotation keeps it at unit length.
            offset = Vector3.Transform(offset, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            // The muzzle sits one unit along the aim direction and 1.4 units up, which keeps the
            // bullet from spawning inside the player's body.
            startPosition += offset + 1.4f * Vector3.Up;

            BulletObject bullet = new BulletObject(playerObject.owner,
                G.game, G.sphere, new Vector3(.5f, .5f, .5f), Matrix.Identity, startPosition, damageAmount);
            // Because offset has length one, the bullet's speed is exactly G.bulletSpeed.
            bullet.PhysicsBody.Velocity = G.bulletSpeed * offset;
            // The particles get a fifth of the bullet's velocity, so the muzzle flash trails close
            // behind the shot.
            G.fireParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity/5);
            G.smokeParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity/5);
            // With no gravity and a tiny mass the bullet keeps a straight line at constant speed.
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = .001f;

            // Add the entity to the game.
            G.game.Components.Add(bullet);

            if (!string.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }
        }

        public override void DropMe(PlayerObject playerObject)
        {
            // Spawns one unit up and two units along the player's local Z, using weapon model 3,
            // which matches weaponIndex.
            PickUpObject pickUpObject = new PickUpObject(G.game, playerObject.PhysicsBody.Position +
                Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation),
                G.weaponModels[3], G.weaponChoices.ak47);
            // Throws the pickup 6 units up and 9 along the same facing, turned by the player
            // orientation.
            pickUpObject.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
        }
    }
}
