using System;
using Microsoft.Xna.Framework;

namespace Aoob2
{
    /// <summary>
    /// Finds where something is brought into the level. An enemy comes out of the ground a fixed
    /// distance from a random player still in play, and is spawned there; a respawning player is
    /// brought in at the drop-off chopper's landing spot.
    /// </summary>
    class SpawnPointFinder
    {
        /// <summary>
        /// How far from the chosen player an enemy comes up, out of sight of the close camera.
        /// </summary>
        const float enemyDistance = 40f;

        /// <summary>
        /// Where the drop-off chopper sets players down.
        /// </summary>
        static readonly Vector3 dropOffPoint = new Vector3(1, 7, 1);

        /// <summary>
        /// Spawns one enemy at a point on a circle around a player who is in play, or around the
        /// park's centre when nobody is.
        /// </summary>
        public SpawnPointFinder()
        {
            Vector3 centre = Vector3.Zero;
            if (G.playerObjects.Count > 0)
                centre = G.playerObjects[G.random.Next(G.playerObjects.Count)].PhysicsBody.Position;

            double angle = G.random.NextDouble() * MathHelper.TwoPi;
            G.SpawnZombie(new Vector3(centre.X + enemyDistance * (float)Math.Cos(angle), 0,
                centre.Z + enemyDistance * (float)Math.Sin(angle)));
        }

        /// <summary>
        /// Places the respawning ship's body where the chopper will set it down.
        /// </summary>
        public SpawnPointFinder(Ship ship)
        {
            ship.playerObject.PhysicsBody.Position = dropOffPoint;
        }
    }
}
