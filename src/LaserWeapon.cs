/*
 * Laser weapon that fires every half second with the laserBlaster cue through the base firing
 * logic; dropping it spawns nothing.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Aoob2
{
    class LaserWeapon : Weapon
    {
        public LaserWeapon(Ship owner) : base(owner)
        {
            this.fireDelay = .5f;
            this.fireCueName = "laserBlaster";
        }

        public override void DropMe(PlayerObject playerObject)
        {
            
        }
    }
}
