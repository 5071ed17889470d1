using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
namespace Aoob2
{
    /// <summary>
    /// Carried like a mission object. Once it has been dropped and comes to rest, it is replaced by
    /// a turret.
    /// </summary>
    class CrateObject:MissionObject
    {

        /// <summary>
        /// whoBoughtIt is passed on to the turret. turretType 1 gives a flame turret, 2 a rocket
        /// turret, and any other value a standard turret.
        /// </summary>
        private int whoBoughtIt, turretType;

        /// <summary>
        /// Set only by BeDropped. A crate that has never been carried does not turn into a turret
        /// while at rest.
        /// </summary>
        private bool armed;
        /// <summary>
        /// Main constructor for a crate object
        /// </summary>
        /// <param name="game">main game</param>
        /// <param name="model">rendering model</param>
        /// <param name="sideLengths">length of side for the rendered object</param>
        /// <param name="orientation">matrix describing orientation of the box</param>
        /// <param name="position">initial position of the crate object</param>
        /// <param name="missionGoal">the goal the crate wants to reach (not used in crates for the moment!) 
        /// - reserved for stop-the-crates-delivery-missions</param>
        /// <param name="turretType">which kind of turret should appear if the crate is opened (0=standard, 1=flame, 2=rocket)</param>
        public CrateObject(Game game, Model model, Vector3 sideLengths, 
            Matrix orientation, Vector3 position, MissionGoal missionGoal, int whoBoughtIt, int turretType)
            : base(game, model)
        {
            // The short base constructor is used, so MissionObject builds no body and registers
            // nothing. This constructor does that setup itself but never adds the crate to
            // G.Beacons.
            this.whoBoughtIt = whoBoughtIt;
            this.turretType = turretType;
            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            collision.AddPrimitive(
                new Box(-0.5f * sideLengths, orientation, 0.9f * sideLengths), // skin a little bit smaller because of fractions
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();

            scale = sideLengths;
            this.model = model;


            switch (turretType)
            {
                case 1: modelTexture = G.flameCrateImg; break;
                case 2: modelTexture = G.missileCrateImg; break;
                default: modelTexture = null; break;
            }

            // The missionGoal argument is not used; crates never check a goal.
            this.missionGoal = null;

            G.game.Components.Add(this);

        }




        /// <summary>
        /// called each frame
        /// </summary>
        public override void Update(GameTime gameTime)
        {

            if (beingCarried) // carrier has mission object
            {
                // Also drops the crate when the carrier's carrying flag has been cleared
                // elsewhere.
                if (carrier.droppedAnObject || !carrier.carrying) // carrier gets shot or droppes object!
                {
                    BeDropped();
                }
                else
                {
                    // Carried 1 up and 1 forward in the carrier's frame, turned 90° about Y.
                    body.Position = carrier.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 1, 1), carrier.PhysicsBody.Orientation);
                    body.Orientation = Matrix.CreateRotationY((float)Math.PI / 2) * carrier.PhysicsBody.Orientation;
                }
            }
            else // no one has it yet
            {
                if (recentlyDropped > 0) // was recently dropped, so needs to count before it can be picked up again
                {
                    recentlyDropped--;
                }
                else
                {


                    // Becomes a turret only after it has been armed, the 60-update delay has run
                    // out and its speed has fallen below 0.1. This check comes before the pickup
                    // scan, so a resting armed crate unpacks instead of being picked up.
                    if (armed && PhysicsBody.Velocity.Length() < 0.1f)
                    {
                        PhysicsBody.DisableBody();
                        G.game.Components.Remove(this);
                        TurretObject to;
                        switch (turretType)
                        {

                            // The turret stand is a 1.8 cube placed 0.75 above the crate's centre
                            // and is made immovable below.
                            case 1: to = new FlameTurretObject(whoBoughtIt, G.game, G.turretStandModel, new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, PhysicsBody.Position + 0.75f * Vector3.Up); break;
                            case 2: to = new RocketTurretObject(whoBoughtIt, G.game, G.turretStandModel, new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, PhysicsBody.Position + 0.75f * Vector3.Up); break;
                            default: to = new TurretObject(whoBoughtIt, G.game, G.turretStandModel, new Vector3(1.8f, 1.8f, 1.8f), Matrix.Identity, PhysicsBody.Position + 0.75f * Vector3.Up); break;
                        }
                        to.PhysicsBody.Immovable = true;
                        // armed is only set in BeDropped, which needs a carrier, so carrier is not
                        // null here.
                        if (carrier.carrying) { carrier.Drop(); }
                        G.game.Components.Add(to);

                    }
                    else
                    {
                        foreach (CollisionInfo info in collision.Collisions)
                        {
                            if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin1.Owner.owner is PlayerObject
                                && ((PlayerObject)info.SkinInfo.Skin1.Owner.owner).carrying == false)
                            {
                                if (PhysicsBody.IsBodyEnabled)
                                {
                                    GetPickedUp((PlayerObject)info.SkinInfo.Skin1.Owner.owner);
                                }
                                else
                                {
                                    GetPickedUp((PlayerObject)info.SkinInfo.Skin1.Owner.owner);
                                }
                            }
                        }
                    }
                }
            }

            base.Update(gameTime);
        }



        /// <summary>
        /// gets called when a player starts to carry this object
        /// </summary>
        public override void GetPickedUp(PlayerObject playerObject)
        {

            // Also refuses pickup while the drop delay is still counting, or while someone carries it.
            if (playerObject.carrying == false && recentlyDropped <= 0 && !beingCarried)
            {
                body.DisableBody();
                carrier = playerObject;
                beingCarried = true;
                carrier.Carry();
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
        public override void BeDropped()
        {
            // Every drop arms the crate, including the one forced when the carrier stops carrying.
            armed = true;
            beingCarried = false;
            carrier.Drop();
            recentlyDropped = 60;
            PhysicsBody.Position = carrier.PhysicsBody.Position + Vector3.Transform(new Vector3(0, 2, 2), carrier.PhysicsBody.OldOrientation);
            PhysicsBody.Velocity = carrier.PhysicsBody.OldVelocity * 1.2f;
            body.CollisionSkin.Collisions.Clear();
            // Unlike MissionObject.BeDropped, the crate is not added to G.Beacons.
            body.EnableBody();

        }

    }
    
}
