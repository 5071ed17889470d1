/*
 * A weapon that, when fired, credits the owner with points for the zombie count, bombs each
 * ZombieObject among the game components, plays a shockwave sound and calls the owner's
 * RemoveAirStrike. Dropping it throws an air strike pickup out in front of the player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;

namespace Aoob2
{
    class AirStrikeWeapon :Weapon
    {
        const float mineSpawnDistance = 8.0f;

        public AirStrikeWeapon(Ship owner)
            : base(owner)
        {
            // Selects the 64x64 icon region whose top-left corner is at (128, 192).
            iconRectangle = new Rectangle(128, 192, 64, 64);
            // Index 12 matches the G.weaponModels[12] model that DropMe uses for the pickup.
            weaponIndex = 12;
            weaponStance = G.WeaponStance.handGun;
            damageAmount = 2000;
            weaponName = "Air Strike";
            fireDelay = .5f;
            fireCueName = "pistol";
        }

        public override void Fire (PlayerObject playerObject)
        {
            // The owner gets 50 per G.zombieCount, added before any zombie is bombed; 12 zombies
            // give 600 points.
            owner.PlayerScore += 50 * G.zombieCount;
            // Zombies are copied to a list first, so Components is not being enumerated while
            // BombZombie runs.
            List<ZombieObject> zombies = new List<ZombieObject>();
            foreach (GameComponent p in G.game.Components)
                if (p is ZombieObject)
                    zombies.Add((ZombieObject)p);
            foreach (ZombieObject z in zombies) {
                z.BombZombie();
            }
      
             G.world.AudioManager.PlayFire("explosionShockwave");
             owner.RemoveAirStrike();
        }

       public override void DropMe(PlayerObject playerObject)
        {
            // Offsets are in the player's frame: the pickup starts 1 unit up and 2 along local Z.
            // It is launched with velocity (0, 6, 9), rotated the same way.
            PickUpObject pickUpObject = new PickUpObject(      
            G.game, 
            playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 1,2), playerObject.PhysicsBody.Orientation) ,
            G.weaponModels[12], G.weaponChoices.airStrike);
            pickUpObject.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0, 6, 9), playerObject.PhysicsBody.Orientation);
            G.game.Components.Add(pickUpObject);
         }

    }
}
