/*
 * Base for carryable physics pieces: subclasses track whether a player carries them, and BeDropped
 * releases the piece in front of its carrier and makes it a beacon again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX;
using JigLibX.Math;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Collision;

namespace Aoob2
{
    /// <summary>
    /// This is the base class for pieces that can be assembled into upgrade guns, cars, boats, etc.
    /// </summary>
    public class UpgradeObject : PhysicObject
    {
        protected bool beingCarried;
        protected PlayerObject carrier;
        protected int recentlyDropped = 0;

        public UpgradeObject(Game game, Model model)
            : base(game, model)
        { }

        /// <summary>
        /// Drops the piece 2 units up and ahead in the carrier's old orientation at 1.2 times its
        /// velocity; clearing stale contacts and the 60-update recentlyDropped wait stop an instant
        /// re-pickup.
        /// </summary>
        public void BeDropped()
        {

            beingCarried = false;
            carrier.Drop();
            recentlyDropped = 60;
            this.PhysicsBody.Position = carrier.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 2, 2), carrier.PhysicsBody.OldOrientation);
            this.PhysicsBody.Velocity = carrier.PhysicsBody.OldVelocity * 1.2f;

            this.body.CollisionSkin.Collisions.Clear();
            body.EnableBody();

            G.Beacons.Add(this);
        }

    }
}
