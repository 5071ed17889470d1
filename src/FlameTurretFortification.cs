/*
 * A placeable fortification stocked with one flame turret. Each Place call decrements the count
 * and adds an immovable turret at the given position as a game component, scaled by 1.8 and owned
 * by the placing ship's player.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    class FlameTurretFortification : Fortification
    {
        public FlameTurretFortification(Ship owner, Model model, String name)
            : base(owner, model, name)
        {
            qty = 1;
        }

        public override void Place(Vector3 Position)
        {
            qty--;
            FlameTurretObject turret = new FlameTurretObject(this.owner.playerObject.owner, G.game, G.turretStandModel, new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, Position);


            // Immovable keeps collisions from pushing the turret off its placed spot.
            turret.PhysicsBody.Immovable = true;

            G.game.Components.Add(turret);

        }
    }
}
