/*
 * Implements the shotgun, a player weapon that fires a fan of five bullets about once every 1.2
 * seconds. Fire aims like the other rifles, from the ship's pitch and the body's orientation. It
 * then turns the aim about the world Y axis between pellets and spawns a gravity-free BulletObject
 * for each one. DropMe throws a shotgun pick-up ahead of the player.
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
    class ShotgunWeapon : Weapon
    {
        private const float mineSpawnDistance = 8;

        public ShotgunWeapon(Ship owner)
            : base(owner)
        {
            // The icon is the 64x64 cell at (0, 64) of the weapon icon sheet.
            this.iconRectangle = new Rectangle(0, 64, 64, 64);
            this.damageAmount = 2000;            
            // Index 2 matches the G.weaponModels[2] entry used by DropMe.
            weaponIndex = 2;

            this.weaponStance = G.WeaponStance.rifle;
            this.weaponName = "Shotgun";
            this.fireDelay = 1.2f;
            this.fireCueName = "shotgun";
        }

        public override void Fire(PlayerObject playerObject)
        {
            // No shot is made while the cooldown runs or while the player is being attacked by
            // Rex.
            if (timeToNextFire > 0f || playerObject.gettingAttackedByRex == true)
            {
                return;
            }

            // The cooldown is set once, before the pellets, so a single call spends one shot for
            // all five.
            timeToNextFire = fireDelay;

            
            
            Vector3 position = playerObject.PhysicsBody.Position;

            Vector3 forward = Vector3.Backward;
            // The pitch tilts the +Z aim up or down before the body's orientation carries it into
            // world space.
            forward = Vector3.Transform(forward, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);
            // The first pellet starts one unit ahead and 1.4 units up; the others below start 1.2
            // units up.
            position += forward + 1.4f * Vector3.Up;
            // Every pellet carries the full damageAmount, so a target hit by several pellets takes
            // that damage several times.
            BulletObject bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);



            // Each turn is about the world Y axis and is applied to the previous pellet's
            // direction, so the turns add up.
            forward = Vector3.Transform(forward, Matrix.CreateRotationY(0.1f));
            position = playerObject.PhysicsBody.Position + forward + 1.2f * Vector3.Up;
            bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);

            // After this second turn the third pellet points 0.2 rad from the centre line.
            forward = Vector3.Transform(forward, Matrix.CreateRotationY(0.1f));
            position = playerObject.PhysicsBody.Position + forward + 1.2f * Vector3.Up;
            bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);
            

            // Turning back by 0.4 rad puts the fourth pellet at -0.2 rad, on the other side of the
            // centre.
            forward = Vector3.Transform(forward, Matrix.CreateRotationY(-0.4f));
            position = playerObject.PhysicsBody.Position + forward + 1.2f * Vector3.Up;
            bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);

            // The last turn brings it to -0.1 rad, so the five pellets sit at 0, 0.1, 0.2, -0.2
            // and -0.1 rad.
            forward = Vector3.Transform(forward, Matrix.CreateRotationY(0.1f));
            position = playerObject.PhysicsBody.Position + forward + 1.2f * Vector3.Up;
            bullet = new BulletObject(playerObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);

            
            // The fire sound plays once for the whole spread, not once per pellet.
            if (!string.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }
        }

        public override void DropMe(PlayerObject playerObject)
        {
            // The pick-up appears one unit up and two ahead of the player, and it is tossed 6 up
            // and 9 forward.
            PickUpObject pickUpObject = new PickUpObject(G.game, playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0f, 1f, 2f), playerObject.PhysicsBody.Orientation), G.weaponModels[2], G.weaponChoices.shotgun);
            pickUpObject.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0f, 6f, 9f), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
        }
    }
}
