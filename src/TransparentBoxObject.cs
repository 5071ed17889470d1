/*
 * Defines a box obstacle that exists only outside combat mode. It is built like BoxObject, and on
 * any update in combat mode it disables its physics body and removes itself from the game's
 * components.
 */
using System.Collections.Generic;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
    public class TransparentBoxObject : BoxObject
    {
        public TransparentBoxObject(Game game, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position)
            : base(game, model, sideLengths, orientation, position)
        {

        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Disabling the body first stops it colliding before the component is removed.
            if (Round.gameMode == Round.GameMode.combat)
            {
                this.PhysicsBody.DisableBody();
                G.game.Components.Remove(this);
            }

            // The base update still runs during the frame in which the box removes itself.
            base.Update(gameTime);
        }
    }
}
