/*
 * Implements the assault rifle, a player weapon that fires one fast bullet straight along the
 * player's aim every quarter second. Fire builds the aim from the ship's pitch and the physics
 * body's orientation, spawns a gravity-free BulletObject a little ahead of and above the player,
 * and registers it as a game component. DropMe throws a pick-up of the same weapon forward so
 * another player can collect it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
    class AssaultRifleWeapon : Weapon
    {
        private const float mineSpawnDistance = 8;

        public AssaultRifleWeapon(Ship owner)
            : base(owner)
        {
            // The icon is the 64x64 cell whose top-left corner is at (128, 128) of the weapon icon
            // sheet.
            this.iconRectangle = new Rectangle(128, 128, 64, 64);
            // Index 8 matches the G.weaponModels[8] entry that DropMe uses for the dropped model.
            weaponIndex = 8;

            this.weaponStance = G.WeaponStance.rifle;
            this.weaponName = "Assault Rifle";
            this.fireDelay = 0.25f;
            this.fireCueName = "tiger";

            this.damageAmount = 3400;
        }

        public override void Fire(PlayerObject playerObject)
        {
            // No shot is made while the cooldown is still running or while the player is being
            // attacked by Rex.
            if (timeToNextFire > 0f || playerObject.gettingAttackedByRex == true)
            {
                return;
            }

            // The cooldown is reset before the bullet is spawned, so each call that gets past the
            // guard spends exactly one shot.
            timeToNextFire = fireDelay;
            Vector3 position = playerObject.PhysicsBody.Position;

            Vector3 forward = Vector3.Backward;
            // +Z is the aim direction in player space; the ship's pitch tilts it up or down before
            // the body's orientation turns it into world space.
            forward = Vector3.Transform(forward, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            // Starting one unit along the aim and 1.4 units up places the muzzle in front of the
            // player's body rather than inside it.
            position += forward + 1.4f * Vector3.Up;

            BulletObject bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position, damageAmount);

            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;

            // Fire and smoke particles drift at a fifth of the bullet's velocity, which leaves a
            // short muzzle flash behind the bullet.
            G.fireParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity / 5f);
            G.smokeParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity / 5f);

            // With gravity off the bullet flies in a straight line, and its tiny mass gives it
            // almost no momentum.
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;

            G.game.Components.Add(bullet);

            if (!string.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }
        }

        public override void DropMe(PlayerObject playerObject)
        {
            // The pick-up spawns one unit up and two units ahead in the player's local frame.
            PickUpObject pickUpObject = new PickUpObject(G.game, playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0f, 1f, 2f), playerObject.PhysicsBody.Orientation), G.weaponModels[8], G.weaponChoices.assaultRifle);
            // Its velocity of 6 up and 9 forward, turned by the player's orientation, tosses it
            // ahead of the player.
            pickUpObject.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0f, 6f, 9f), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
        }
    }
}
