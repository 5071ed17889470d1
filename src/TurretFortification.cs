/*
 * Fortification that starts with one turret in stock. Each Place call spends one and adds an
 * immovable turret at the given spot, owned by the owner's player.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Aoob2
{
    class TurretFortification : Fortification
    {
        public TurretFortification(Ship owner, Model model, string name)
            : base(owner, model, name)
        {
            qty = 1;
        }

        public override void Place(Vector3 Position)
        {
            qty--;
            TurretObject turret = new TurretObject(owner.playerObject.owner, G.game,
                G.turretStandModel, new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, Position);
            // Marking the body immovable keeps it fixed in place when collisions push it.
            turret.PhysicsBody.Immovable = true;
            G.game.Components.Add(turret);
        }
    }
}
