using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
namespace Aoob2
{
    /// <summary>
    /// A physics box that a player picks up by touching it and carries until it is dropped or
    /// reaches missionGoal.
    /// </summary>
    class MissionObject:PhysicObject
    {
        protected bool beingCarried;                    // true if an mission object is carried by a player
        protected PlayerObject carrier;                 // the player who carries the mission object if there is one

        /// <summary>
        /// Counts Update calls, not time. At 60 updates per second, the 60 set on drop last one
        /// second.
        /// </summary>
        protected int recentlyDropped;                  // counter for time the mission object should not be picked up since it was dropped
                                                        // just so the carrier doesnt pick up it up as soon as he drops it

        protected MissionGoal missionGoal;              // the mission goal, when each object of those will reach its goal, the mission is completed
        

        /// <summary>
        /// Make an instance of a mission object, which must be brought in a goal collision for one team
        /// </summary>
        /// <param name="game">the main game</param>
        /// <param name="model">rendering model</param>
        public MissionObject(Game game, Model model) : base(game, model) { }


        /// <summary>
        /// Make an instance of a mission object, which must be brought in a goal collision for one team
        /// </summary>
        /// <param name="game">the main game</param>
        /// <param name="model">rendering model</param>
        /// <param name="sideLengths">lengths of mission object box</param>
        /// <param name="orientation">osition of mission object box</param>
        /// <param name="position">intial position</param>
        /// <param name="missionGoal">the goal this object needs to reach to complete mission</param>
        public MissionObject(Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position, MissionGoal missionGoal)
            : base(game, model)
        {
            body = new Body();
            // Lets collision handling find this object from its skin, the same way players are
            // recognised in Update.
            body.owner = this;
            collision = new CollisionSkin(body);
            collision.AddPrimitive(
                new Box(-0.5f * sideLengths, orientation, 0.9f * sideLengths), // skin a little bit smaller because of fractions
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            // The body is moved to position itself, not to position + com as in CapsuleObject. The
            // skin is then shifted by -com.
            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();

            scale = sideLengths;
            this.model = model;

            modelTexture = modelTexture;

            this.missionGoal = missionGoal;

            // The object registers itself as a component and as a beacon, so callers do not add it
            // themselves.
            G.game.Components.Add(this);
            G.Beacons.Add(this);

        }




        
        /// <summary>
        /// Called once per frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (beingCarried) // carrier has mission object
            {
                if (carrier.droppedAnObject) // carrier droppped object
                {
                    BeDropped();
                } 
                else
                {
                    // Offset in the carrier's local frame: 1.2 up and 0.6 along local Z. The
                    // object is turned 90° about Y relative to the carrier.
                    body.Position = carrier.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 1.2f, 0.6f), carrier.PhysicsBody.Orientation);
                    body.Orientation = Matrix.CreateRotationY((float)Math.PI / 2) * carrier.PhysicsBody.Orientation;
                }

                // The goal is only tested while the object is carried.
                if (missionGoal != null && missionGoal.CheckGoal(PhysicsBody.Position))
                {

                    if (missionGoal.EndOnMissionComplete)
                    {
                        G.round.EndRound();
                    }

                    FirstAidKit aidKit = new FirstAidKit(G.game, G.firstAidKitModel, new Vector3(1,0.5f,1), new Vector3(36, 5, 91));
                    aidKit.PhysicsBody.Velocity = new Vector3(4, 5, 5);
                    G.game.Components.Add(aidKit);
                    BeDropped();
                    // BeDropped adds this object back to G.Beacons, so this removal must come
                    // after it.
                    G.Beacons.Remove(this);
                    // BeDropped re-enables the body. Disabling it afterwards keeps the delivered
                    // object out of the simulation.
                    PhysicsBody.DisableBody();
                    G.game.Components.Remove(this);

                }
            } 
            else // no one has it yet
                if (recentlyDropped > 0) // was recently dropped, so needs to count before it can be picked up again
                {
                    recentlyDropped--;
                }
                else // logic for other objects needs
                {
                    // Only a touching player whose carrying flag is false can pick the object up.
                    foreach (CollisionInfo info in collision.Collisions)
                    {
                        if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin1.Owner.owner is PlayerObject
                            && ((PlayerObject)info.SkinInfo.Skin1.Owner.owner).carrying == false)
                        {
                            GetPickedUp((PlayerObject)info.SkinInfo.Skin1.Owner.owner);
                        }
                    }

                }

            base.Update(gameTime);
        }



        /// <summary>
        /// gets called when a player starts to carry this object
        /// </summary>
        public virtual void GetPickedUp(PlayerObject playerObject)
        {
                
                // Refuses a player who is already carrying something, or while someone carries it.
                if (playerObject.carrying == false && !beingCarried)
                {
                    body.DisableBody();
                    carrier = playerObject;
                    beingCarried = true;
                    carrier.Carry();
                    // Carried objects are not shown as beacons. BeDropped adds this one back.
                    G.Beacons.Remove(this);
                }
        }

      

        /// <summary>
        /// World matrix is created in update method.
        /// </summary>
        public override Matrix WorldMatrix
        {
            get { return body.Orientation * Matrix.CreateTranslation(body.Position); }
        }

        /// <summary>
        /// gets called if this object is not carried anymore because of whatever has happened earlier
        /// </summary>
        public virtual void BeDropped()
        {
            beingCarried = false;
            carrier.Drop();
            // Pickup is blocked for the next 60 Update calls, so the carrier does not grab the
            // object again immediately.
            recentlyDropped = 60;
            // Placed 2 up and 2 forward in the carrier's previous orientation, and thrown at 1.2
            // times its previous velocity. A carrier moving at 5 gives 6.
            PhysicsBody.Position = carrier.PhysicsBody.Position + Vector3.Transform(new Vector3(0,2,2), carrier.PhysicsBody.OldOrientation);
            PhysicsBody.Velocity = carrier.PhysicsBody.OldVelocity * 1.2f;
            // Clears contacts left over from before the drop, so the next pickup scan only sees
            // new ones.
            body.CollisionSkin.Collisions.Clear();
            body.EnableBody();
            G.Beacons.Add(this);

        }


    }
}
