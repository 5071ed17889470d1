/*
 * A turret pickup that can be carried, with a collision shape of one capsule and two boxes, and
 * that registers itself as a beacon. At rest, once any recentlyDropped countdown has run out, the
 * first colliding player who isn't carrying anything picks it up, which disables its body and
 * removes it from G.Beacons. While carried it follows the carrier, is released when the carrier
 * signals a drop, and is used up within 3 units of a car. That car is G.carObjects[1] when more
 * than one car exists, and otherwise a colliding DisabledCarObject.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Collision;

namespace Aoob2
{
    public class TurretUpgradeObject : UpgradeObject
    {
        public TurretUpgradeObject(Game game,
      float radius, float length, 
      Vector3 position, Model model)
      :
      base(game, model)
        {
            this.body = new Body();
            this.collision = new CollisionSkin(body);

            // length must be at least twice the radius; for example radius 1 and length 1.5 give
            // -0.5 and throw.
            if (length - 2.0f * radius < 0)
            {
                throw new ArgumentException("Radius must be at least half length");
            }

            // The capsule's straight segment is length minus the two hemispherical caps, so its
            // full extent equals length.
            Capsule middle = new Capsule(Vector3.Zero, Matrix.Identity, radius,
              length - 2.0f * radius);



            // side = 2r/√2 = r√2, the side of a square inscribed in a circle of radius r; r = 1
            // gives about 1.414.
            float side = 2.0f * radius / (float)Math.Sqrt(2.0);
            // Centres the square cross-section on the axis and starts the box one radius before
            // the origin, so it spans -radius to length - radius along Z.
            Vector3 trans = new Vector3(-0.5f * side, -0.5f * side, -radius);

            Box top = new Box(trans,
              Matrix.Identity, new Vector3(side, side, length));

            // A copy turned 45° about Z; with the first box this gives an octagonal cross-section
            // around the capsule.
            Box bottom = new Box(Vector3.Transform(trans, Matrix.CreateRotationZ(
              (float)Math.PI * 0.25f)),
              Matrix.CreateRotationZ((float)Math.PI * 0.25f),
              new Vector3(side, side, length));



            this.collision.AddPrimitive(middle,
              new MaterialProperties(0.8f, 0.8f, 0.7f));

            this.collision.AddPrimitive(top,
              new MaterialProperties(0.8f, 0.8f, 0.7f));

            this.collision.AddPrimitive(bottom,
              new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = this.collision;

            // Shifting the skin by minus the centre of mass puts the body origin at the mass
            // centre.
            Vector3 com = SetMass(1.0f);
            this.collision.ApplyLocalTransform(new Transform(-com, 
            Matrix.Identity));

            // Inertia is set by hand with mass m: ia = ½mr² + m·translen², ib = ¼mr² +
            // m·length²/12 + m·translen², and ic = ib. With m = 1, r = 0.5 and length = 2:
            // translen = 0.5, ia = 0.375 and ib ≈ 0.646.
            float mass = body.Mass;
            float translen = (length - 2.0f * radius) * 0.5f;

            float ia = 0.5f * mass * radius * radius
              + mass * translen * translen;
            float ib = 0.25f * mass * radius * radius
              + 1.0f / 12.0f * mass * length * length
              + mass * translen * translen;
            float ic = ib;

            body.SetBodyInertia(ia, ib, ic);

            // Turned 90° about X for its resting pose.
            body.MoveTo(position,Matrix.CreateRotationX((float)Math.PI * 0.5f));
            body.EnableBody();

            // Scale follows the collision shape: the radius across, half the length along the
            // axis.
            this.scale = new Vector3(radius, radius, length * 0.5f);

            G.Beacons.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            if (beingCarried)
            {
                // A drop flagged by the carrier releases the pickup before any car check this
                // frame.
                if (carrier.droppedAnObject)
                {
                    BeDropped();
                }
                else
                {
                    // With two or more cars only G.carObjects[1] is checked, by distance alone;
                    // otherwise a DisabledCarObject has to be touching the pickup.
                    if (G.carObjects.Count > 1)
                    {
                        Vector3 carDistance = body.Position - G.carObjects[1].PhysicsBody.Position;

                        if (carDistance.Length() < 3.0f)
                        {
                            // Mounts turret type 1 on that car, removes this pickup from the game
                            // and frees the carrier.
                            G.carObjects[1].PutTurretOnCar(1);
                            G.game.Components.Remove(this);
                            carrier.Drop();
                        }
                    }
                    else
                    {
                        foreach (CollisionInfo col in collision.Collisions)
                        {
                            if (col.SkinInfo.Skin1 != null && col.SkinInfo.Skin1.Owner != null &&
                                col.SkinInfo.Skin1.Owner.owner is DisabledCarObject)
                            {
                                Vector3 carDist = body.Position - ((DisabledCarObject)col.SkinInfo.Skin1.Owner.owner).PhysicsBody.Position;
                                if (carDist.Length() < 3.0f)
                                {
                                    ((DisabledCarObject)col.SkinInfo.Skin1.Owner.owner).carWeaponType = 1;
                                    G.game.Components.Remove(this);
                                    carrier.Drop();
                                }
                                // Only the first colliding disabled car is considered, whether or
                                // not it was close enough.
                                break;
                            }
                        }
                    }

                    // Pinned at offset (0, 1.25, 0.5) in the carrier's local frame, so it moves
                    // and turns with the carrier.
                    body.Position = carrier.PhysicsBody.Position +
                    Vector3.Transform(new Vector3(0, 1.25f, 0.5f), carrier.PhysicsBody.Orientation);

                    // Turned 90° about Y relative to the carrier.
                    body.Orientation = Matrix.CreateRotationY((float)Math.PI * 0.5f) * carrier.PhysicsBody.Orientation;
                }
            }
            else
            {
                // After a drop, pickup is blocked while recentlyDropped counts down by one per
                // update.
                if(recentlyDropped > 0){
                    recentlyDropped--;
                }
                else {

                    foreach (CollisionInfo col in collision.Collisions)
                    {
                        // The carrying check stops one player from holding two pickups at once.
                        if (col.SkinInfo.Skin1 != null && col.SkinInfo.Skin1.Owner != null &&
                            col.SkinInfo.Skin1.Owner.owner is PlayerObject && !((PlayerObject)col.SkinInfo.Skin1.Owner.owner).carrying)
                        {

                            // Disabling the body stops physics from fighting the position that the
                            // carried branch sets each frame.
                            body.DisableBody();
                            carrier = (PlayerObject)col.SkinInfo.Skin1.Owner.owner;
                            beingCarried = true;
                            carrier.Carry();

                            G.Beacons.Remove(this);
                            break;
                        }
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Rebuilt from the body on every read, so the drawn pose follows either the physics or the
        /// carrier-driven position.
        /// </summary>
        public override Matrix WorldMatrix
        {
            get { return body.Orientation * Matrix.CreateTranslation(body.Position); }
        }
    }
}
