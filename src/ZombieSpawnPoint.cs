/*
 * A short-lived component that puffs dirt at a newly spawned zombie. It adds itself to the game's
 * components and removes itself after a fixed number of updates.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using JigLibX.Geometry;
using JigLibX.Physics;

namespace Aoob2
{
    class ZombieSpawnPoint : GameComponent
    {
        int dirtCount = 0;
        ZombieObject zombieObject;
        public ZombieSpawnPoint(ZombieObject zombieObject)
            : base(G.game)
        {
            this.zombieObject = zombieObject;
            G.game.Components.Add(this);
        }
        public override void Update(GameTime gameTime)
        {
            // The check uses the value before the increment, so emission happens at counts 0, 10,
            // ..., 100.
            if ((dirtCount++) % 10 == 0)
            {
                
                // At count 100, dirtCount is already 101, so removal and the last of the 11 puffs
                // happen in the same update.
                if (dirtCount > 100)
                {
                    G.game.Components.Remove(this);
                }
                if (zombieObject != null)
                {
                    // Each puff rises from the zombie's X and Z at a fixed height of 0.5.
                    G.dirtParticles.AddParticle(new Vector3(zombieObject.PhysicsBody.Position.X, 0.5f, zombieObject.PhysicsBody.Position.Z), Vector3.Up);
                }

                
            }
            base.Update(gameTime);
        }
    }
}
