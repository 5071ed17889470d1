/*
 * Defines the plasma hand gun, a weapon with a 0.75-second cooldown and 4000 damage per shot. Fire
 * spawns one laser projectile from the player, aimed along the player's body orientation tilted by
 * the owning ship's pitch, and plays the fire cue. DropMe throws a plasma hand gun pickup out from
 * the player.
 */
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class PlasmaGunWeapon : Weapon
    {
        const float mineSpawnDistance = 8f;

        public PlasmaGunWeapon(Ship owner)
            : base(owner)
        {
            // The icon is the 64-pixel cell at column 3, row 2 of the sheet, which starts at pixel
            // (192, 128).
            iconRectangle = new Rectangle(3 * 64, 2 * 64, 64, 64);
            weaponIndex = 9;
            weaponStance = G.WeaponStance.handGun;
            damageAmount = 4000;
            weaponName = "Plasma Gun";
            fireDelay = .75f;
            fireCueName = "rocketFire";
        }

        public override void Fire(Aoob2.PlayerObject playerObject)
        {
            // A shot is refused while the cooldown is still positive or while the player is
            // attacked by Rex; otherwise the cooldown restarts at fireDelay.
            if (timeToNextFire > 0f || playerObject.gettingAttackedByRex)
                return;
            timeToNextFire = fireDelay;

            Vector3 position = playerObject.PhysicsBody.Position;
            Vector3 backward = Vector3.Backward;
            // Rotating the unit vector +Z by the pitch and then by the body orientation gives a
            // unit aim direction.
            backward = Vector3.Transform(backward, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation);

            // The shot starts one unit along the aim and 1.4 units above the body centre.
            position = position + backward + 1.4f * Vector3.Up;

            LaserObject laserObject = new LaserObject(1, playerObject.owner, G.game, G.smallLaserBeamModel,
                new Vector3(0.5f, 0.5f, 0.5f),
                Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) * playerObject.PhysicsBody.Orientation,
                position,
                damageAmount);


            laserObject.PhysicsBody.Velocity = 25 * backward;
            // With gravity off, the shot keeps its speed of 25 along the aim until something else
            // acts on it.
            laserObject.PhysicsBody.ApplyGravity = false;
            laserObject.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(laserObject);

            // Sound plays only when a cue name is set.
            if (!string.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }



        }

        public override void DropMe(Aoob2.PlayerObject playerObject)
        {


            // The pickup starts 1 unit up and 2 units along local +Z from the player, and it is
            // launched with local velocity (0, 6, 9) so that it arcs away.
            PickUpObject pickUpObject = new PickUpObject(G.game, playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0f, 1f, 2f), playerObject.PhysicsBody.Orientation),
               G.weaponModels[9], G.weaponChoices.plasmaHandGun);

            pickUpObject.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0f, 6f, 9f), playerObject.PhysicsBody.Orientation);

            G.game.Components.Add(pickUpObject);

        }

    }
}
