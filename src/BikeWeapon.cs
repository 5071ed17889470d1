/*
 * Sets up a Weapon for the on-bike stance. The constructor fills the inherited fields with 2000
 * damage, a 0.1 fire delay and the "pistol" cue. The Fire and DropMe overrides have empty bodies,
 * so calling either does nothing.
 */
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    class BikeWeapon : Weapon
    {
        private const float mineSpawnDistance = 8.0f;


        public BikeWeapon(Ship owner)
            : base(owner)
        {
            weaponStance = G.WeaponStance.onBike;
            damageAmount = 2000;
            weaponName = "Bike";
            fireDelay = .1f;
            fireCueName = "pistol";
            
        }
        


        
        public override void Fire(PlayerObject playerObject)
        {
        }




        public override void DropMe(PlayerObject playerObject)
        {
        }
    }

}
