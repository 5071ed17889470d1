/*
 * Differs from a standard bullet only in lifetime: 3000 runs out on the 126th update at 24 per
 * update, against 84 for 2000. BulletObject.Update's type check lets it pass through zombies
 * instead of being destroyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using JigLibX.Vehicles;
using JigLibX.Utils;

namespace Aoob2
{
    public class MagnumBulletObject : BulletObject
    {
        

        public MagnumBulletObject(int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position, int damageAmount)
            : base(owner, game, model, sideLengths, orientation, position, damageAmount)
        {
            this.lifeTime = 3000f;
        }
        
    }
}
