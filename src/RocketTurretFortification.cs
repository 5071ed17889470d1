/*
 * A placeable fortification that holds one rocket turret; each Place call uses one and spawns an
 * immovable RocketTurretObject at the given point.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Aoob2
{
    class RocketTurretFortification : Fortification
    {
        public RocketTurretFortification(Ship owner, Model model, string name) :
            base(owner, model, name)
        {
            qty = 1;
       
        }

        override public void Place(Vector3 Position)
        {
            qty--;
            // The turret is owned by the placing player's index, sized 1.8 on each side and set
            // with the identity orientation.
            RocketTurretObject rocketTurretObject = new RocketTurretObject(owner.playerObject.owner, G.game, G.turretStandModel,
                                        new Vector3(1.8f, 1.8f, 1.8f),
                                        Matrix.Identity, Position);
            rocketTurretObject.PhysicsBody.Immovable = true;
            G.game.Components.Add(rocketTurretObject);
        }
    }
}
