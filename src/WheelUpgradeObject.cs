/*
 * Builds a wheel-shaped physics piece that players can pick up, carry and drop, and installs it on
 * its disabled car when carried close. Update cycles through states: a free wheel scans its
 * contacts for a player with empty hands, a carried wheel follows its carrier, and a dropped wheel
 * waits 60 updates before it can be picked up again. Installing calls PutWheelOnCar and removes
 * the wheel from the game.
 */
using System;
using System.Collections.Generic;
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
    /// This class defines wheels that can be picked up and placed into disabled cars to complete them.
    /// These wheels, once moved to a (possibly) new location of the disabled car, will animate, then turn into CarObjects.
    /// </summary>
    public class WheelUpgradeObject : UpgradeObject
    {
        protected DisabledCarObject myDisabledCarObject;

        public WheelUpgradeObject(  Game game, 
                                    float radius, 
                                    float length,
                                    Vector3 position, 
                                    Model model,
                                    DisabledCarObject myDisabledCarObject
                                    ) : 
                            base(game, model)
        {


            body = new Body();
            collision = new CollisionSkin(body);
            this.myDisabledCarObject = myDisabledCarObject;

            // The capsule's straight part is length - 2 * radius, so it must not be negative;
            // radius 0.5 and length 1 give zero, a sphere.
            if ((length - (2.0f * radius)) < 0.0f)
            {
                throw new System.ArgumentException("Radius must be at least half length");
            }

            Capsule capsule = new Capsule(Vector3.Zero, Matrix.Identity, radius, length - (2.0f * radius));

            // Emulate a cylinder by placing boxes at the end
            // Could also use a 12-sided convex poly...
            float boxWidth = ((2.0f * radius) / (float)Math.Sqrt(2.0f));
            // The box side is 2r/√2, so its corners touch the circle of radius r (0.707 for r
            // 0.5); the second box is turned 45 degrees about z, giving an octagonal
            // cross-section.
            Vector3 boxOrigin1 = new Vector3(-0.5f * boxWidth, -0.5f * boxWidth, -radius);
            Box box = new Box(boxOrigin1, Matrix.Identity, new Vector3(boxWidth, boxWidth, length));
            Box box2 = new Box(Vector3.Transform(boxOrigin1, Matrix.CreateRotationZ(MathHelper.PiOver4)), Matrix.CreateRotationZ(MathHelper.PiOver4), new Vector3(boxWidth, boxWidth, length));

            // All three primitives share elasticity 0.8 and roughness 0.8 static, 0.7 dynamic.
            collision.AddPrimitive(capsule, new MaterialProperties(0.8f, 0.8f, 0.7f));
            collision.AddPrimitive(box, new MaterialProperties(0.8f, 0.8f, 0.7f));
            collision.AddPrimitive(box2, new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            // SetMass returns the centre of mass; shifting the skin by its negative puts the body
            // origin there, which the hand-set inertia below relies on.
            Vector3 com = SetMass(1.0f);

            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            // Inertia is set by hand after SetMass, about the wheel's axis along local Z. With mass
            // 1, radius 0.5 and length 1, hLen is 0, Izz is 0.125, and Ixx and Iyy are about 0.146.
            float m = body.Mass;
            float hLen = (length - (2.0f * radius)) * 0.5f;
            float Izz = 0.5f * m * radius * radius + m * hLen * hLen;
            float Iyy = 0.25f * m * radius * radius + 1.0f/12.0f * m * length * length + m * hLen * hLen;
            float Ixx = Iyy;

            body.SetBodyInertia(Ixx, Iyy, Izz);

            // Rotating 90 degrees about x turns the local z axis vertical, so the wheel starts
            // lying flat.
            body.MoveTo(position, Matrix.CreateRotationX((float)(Math.PI/2)));
            body.EnableBody();

            // Draw scale: radius on x and y, half the length on z.
            this.scale = new Vector3(radius, radius, length * .5f);

            G.Beacons.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            if (beingCarried)
            {
                // A drop by the carrier takes priority over installing.
                if (carrier.droppedAnObject)
                {
                    this.BeDropped();
                }
                else
                {
                    // Within 5 units of the disabled car, the wheel is installed, leaves the game
                    // and frees the carrier's hands.
                    if ((this.body.Position - myDisabledCarObject.PhysicsBody.Position).Length() < 5)
                    {
                        myDisabledCarObject.PutWheelOnCar();
                        G.game.Components.Remove(this);
                        carrier.Drop();
                    }

                    // Held 1.25 up and 0.5 forward in the carrier's frame, turned with the
                    // carrier.
                    body.Position = carrier.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 1.25f, .5f), carrier.PhysicsBody.Orientation);
                    body.Orientation = carrier.PhysicsBody.Orientation;
                }
            }
            else if (recentlyDropped > 0)
            {
                recentlyDropped--;
            }
            else // if not being carried, see if there are any collisions
            {
                // The first contact owned by a player with empty hands takes the wheel; the body
                // is disabled while carried, and break stops a second player claiming it.
                foreach (CollisionInfo c in this.collision.Collisions)
                {
                    if (c.SkinInfo.Skin1 != null
                        && c.SkinInfo.Skin1.Owner != null
                        && c.SkinInfo.Skin1.Owner.owner is PlayerObject
                        && ((PlayerObject)(c.SkinInfo.Skin1.Owner.owner)).carrying == false
                        )
                    {
                        body.DisableBody();
                        carrier = (PlayerObject)(c.SkinInfo.Skin1.Owner.owner);
                        beingCarried = true;
                        carrier.Carry();
                        G.Beacons.Remove(this);
                        break;
                    }
                }
            }

            base.Update(gameTime);
        }

        public override Matrix WorldMatrix
        {
            get
            {
                return body.Orientation * Matrix.CreateTranslation(body.Position);
            }
        }
    }
}
