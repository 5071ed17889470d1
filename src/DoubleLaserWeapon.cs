/*
 * LaserWeapon subtype that passes its owner to the base constructor and holds a spread constant of
 * 8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Aoob2
{
    class DoubleLaserWeapon : LaserWeapon
    {

        public DoubleLaserWeapon(Ship owner)
            : base(owner)
        { }

        private const float laserSpread = 8f;

    }
}
