/*
 * A missile-launcher weapon that fires a gravity-free missile along the player's aim once per
 * second, for 10000 damage, and plays a fire cue. Its weapon index and pickup model both come from
 * G.weaponChoices.rpg. Fire starts the cooldown and spawns the missile at the computed pose;
 * DropMe throws an RPG pickup forward and up.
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
    class RpgWeapon : Weapon
    {
        
        private const float mineSpawnDistance = 8f;
        public RpgWeapon(Ship owner)
            : base(owner)
        {
            // Source rectangle of this weapon's icon: 64 by 64 at (0, 128).
            iconRectangle = new Rectangle(0, 128, 64, 64);
            weaponIndex = (int)G.weaponChoices.rpg;
            weaponStance = G.WeaponStance.missleLauncher;
            weaponName = "RPG";
          
            // 2 * 0.5 gives one second between shots.
            fireDelay = 2 * 0.5f; // slowed it down by half its base fire rate
            fireCueName = "rocketFire";
            damageAmount = 10000;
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
            // The aim is (0, 0, 1), pitched about X by the ship's pitch and then turned by the
            // body orientation.
            direction = Vector3.Transform(direction, Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch)
                * playerObject.PhysicsBody.Orientation);

            // The launch point is one unit along the aim plus 1.4 up in world axes, so it ignores
            // pitch and facing.
            position += direction + 1.4f * Vector3.Up;

            MissileObject missileObject =
                new MissileObject(playerObject.owner, G.game, G.missileModel,
                    new Vector3(0.5f, 0.5f, 0.5f), Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch)
                    * playerObject.PhysicsBody.Orientation,
                    position,
                    damageAmount
                    );

            // The missile moves at a fixed 25 units per second along the aim; it has no gravity
            // and a mass of 0.001.
            missileObject.PhysicsBody.Velocity = 25f * direction;
            missileObject.PhysicsBody.ApplyGravity = false;
            missileObject.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(missileObject);
            if (!String.IsNullOrEmpty(fireCueName))
            {
                owner.World.AudioManager.PlayFire(fireCueName);
            }
        }

        public override void DropMe(PlayerObject playerObject)
        {
            // The pickup appears 1 up and 2 along the firing axis in the player's frame
            // (orientation only), and it uses the same enum index as weaponIndex for its model.
            PickUpObject pickUpObject =
                new PickUpObject(G.game,
                playerObject.PhysicsBody.Position
                + Vector3.Transform(new Vector3(0, 1, 2), playerObject.PhysicsBody.Orientation),
                G.weaponModels[(int)G.weaponChoices.rpg],
                G.weaponChoices.rpg);

            // (0, 6, 9) turned by the orientation tosses the pickup upward and ahead of the
            // player.
            pickUpObject.PhysicsBody.Velocity =
                Vector3.Transform(new Vector3(0, 6, 9),
                    playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
        }
    }
}
