/*
 * Drives a player character. It starts with its own physics box, swaps its body and skin for a
 * car's while driving, and swaps them for a new capsule on a bike. Each Update picks a walk
 * animation frame by comparing velocity with facing, applies contact damage from zombies and
 * vomit, and hands mission objects the player touches. It also pins the player inside a rex's
 * mouth while held. Otherwise it queues the torso, weapon and leg models in G.positionedModels for
 * drawing, and base Update adds the legs. GetOutOfCar relies on GetInCar having set the ship's
 * carObject.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Math;
#endregion

namespace Aoob2 {
    // For now the players are Boxes, later they will be complex models.
    // for this reason a PlayerObject object has to go in a framework of
    // generic objects.  These are still box objects but with more comlicated
    // Body and CollisionSkin managers.
    public class PlayerObject: PhysicObject {
        public bool carrying = false;
        /// <summary>
        /// Set by GetAttackedByRex and on every Update while a rex holds the player; Carry clears
        /// it.
        /// </summary>
        public bool droppedAnObject = false;
        public int owner=0;
        /// <summary>
        /// Walk animation state: currentFrame indexes G.player1Models, and timeSinceLastFrame
        /// builds up only while the body moves, so a frame step happens after about 60 ms of
        /// movement.
        /// </summary>
        private int currentFrame=0;
        private float timeSinceLastFrame=0;
        private float millisecondsPerFrame=60f;

        public bool placingBlock=false;
        /// <summary>
        /// Kept so GetOutOfCar can restore the player's own box body and skin after GetInCar points
        /// body and collision at the car's.
        /// </summary>
        public JigLibX.Physics.Body refToOriginalBody;
        public JigLibX.Collision.CollisionSkin refToOriginalCollision;

        private G.PositionedModel torso, weapon;
        public G.PositionedModel seated;
        public int characterMode=1; //1-normal 2-seated

        public bool gettingAttackedByRex=false;
        private ZombieObject attackingRex;
        /// <summary>
        /// Offset in the rex's local frame where a held player is pinned; GetOutOfMouth uses twice
        /// this offset to drop the player clear.
        /// </summary>
        Vector3 rexOffset=new Vector3(0,8,4);

        private Vector3 sideLengths;

        public void Carry() { carrying = true; droppedAnObject = false; }
        public void Drop() {carrying = false;}
        // this function must set some flags, so the dropping of these 
        // objects can occur in sync.
        public void GetAttackedByRex(ZombieObject attackingRex) {
            gettingAttackedByRex = true;
            this.attackingRex = attackingRex;
            droppedAnObject = true;
        }

        private bool driving;

        public override Matrix WorldMatrix {
            get{
                // On a bike the model is lowered by 0.35 instead of raised by 0.25; the rest of
                // the chain matches the base transform: offset, scale, rotation, then translation
                // to the body position.
                if(G.world.ships[owner].GetStance() != (int)G.WeaponStance.onBike)
                    return Matrix.CreateTranslation(0.25f*Vector3.Up) *  // so the models stand on the ground
                        Matrix.CreateScale(scale)*
                        body.Orientation*
                        Matrix.CreateTranslation(body.Position);

                return Matrix.CreateTranslation(-0.35f * Vector3.Up) * // so the models stand on the ground
                        Matrix.CreateScale(scale) *
                        body.Orientation *
                        Matrix.CreateTranslation(body.Position);
            }
        }

        /// <summary>
        /// The orientation argument only turns the box primitive; the body itself is placed at
        /// position with identity orientation.
        /// </summary>
        public PlayerObject(int owner, Game game, Model model, Texture2D texture, Vector3 sideLengths, Matrix orientation, Vector3 position ) : base(game,model) {
            modelTexture = texture;
            this.sideLengths = sideLengths;
            UpdateOrder = 100; //update happens after everything else.
            body=new JigLibX.Physics.Body();
            this.owner=owner;
            body.owner = this;
            collision=new CollisionSkin(body);
            collision.AddPrimitive(new Box(new Vector3(-0.5f*sideLengths.X,-0.5f*sideLengths.Y,-5F*sideLengths.Z), orientation, new Vector3(sideLengths.X,sideLengths.Y,sideLengths.Z)),new MaterialProperties(0.2f,0.8f,0.7f));
            body.CollisionSkin = collision;

            // Mass comes from a density of 2 over the box volume, and the skin is then shifted by
            // minus the centre of mass so the body turns about it.
            Vector3 com=SetMass(2f);
            body.MoveTo(position,Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com,Matrix.Identity));
            body.EnableBody();

            // Dividing X and Z by .707 widens the model by about 1.41 so it covers the box; side
            // lengths of 1 give a scale of roughly (1.414, 1, 1.414).
            scale=new Vector3(sideLengths.X/.707f,sideLengths.Y,sideLengths.Z/.707f); //so it appears directly on top of the collision sphere

            // PrepareModels sets this torso's world every frame and, in combat modes, its model
            // from the stance.
            torso = new G.PositionedModel(G.player1Models[13], Matrix.Identity); //create dummy torso
            seated = new G.PositionedModel(G.driverModel, Matrix.Identity, modelTexture); //create dummy seated
            refToOriginalBody = body;
            refToOriginalCollision = collision;
        }

        // command Get in car uses this function

        public bool GetInCar() {
            if (!driving) {
                // The loop only picks a car within 4 units of the player. A flipped car (Up.Y
                // below 0) is not entered; it gets a spin about its left axis and an upward
                // velocity of 6 to right it. The loop stops at the first upright car nobody
                // occupies.
                foreach (CarObject carObject in G.carObjects) {
                    Vector3 dif = PhysicsBody.Position - carObject.PhysicsBody.Position;
                    if (dif.Length() < 4f)
                    {
                        //check if the car is flipped => don't get in
                        Matrix orientation = carObject.PhysicsBody.Orientation;
                        if (orientation.Up.Y < 0) {
                            carObject.PhysicsBody.AngularVelocity = 2 * carObject.PhysicsBody.Orientation.Left;
                            carObject.PhysicsBody.Velocity = 6 * Vector3.Up;
                        }//check if someone else occupies the same car => don't get in
                        else if(!carObject.occupied) {
                            G.world.ships[owner].carObject = carObject;
                            carObject.owner = owner;
                            carObject.occupied = true; // someone is driving this car now..
                            break;
                        }
                    }
                }

                // Once a car is assigned, the player's box is disabled and body and collision
                // point at the car's. PhysicsBody and the contact checks in Update then follow the
                // car until GetOutOfCar restores them.
                if ( G.world.ships[owner].carObject != null) {
                    PhysicsBody.DisableBody();
                    body = G.world.ships[owner].carObject.PhysicsBody;
                    collision = G.world.ships[owner].carObject.collision;
                    driving = true;
                }
            }
            // Stays false when no usable car was within range.
            return driving;
        }

        //command get out of car uses this function
        public bool GetOutOfCar() {

            // Enable own body
            body = refToOriginalBody;
            collision = refToOriginalCollision;

            // The restored box gets its mass again and is placed 4 units above the car. It is
            // launched upward at 8 plus the car's own velocity so it clears the car.
            Vector3 com = SetMass(2f);
            body.MoveTo(G.world.ships[owner].carObject.PhysicsBody.Position + 4 * Vector3.Up, Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();
            PhysicsBody.Velocity = Vector3.Up * 8 + G.world.ships[owner].carObject.PhysicsBody.Velocity;

            // Zeroing steering, throttle and handbrake stops the driver's last inputs from acting
            // on the empty car.
            G.world.ships[owner].carObject.Car.Steer = 0;
            G.world.ships[owner].carObject.Car.Accelerate = 0;
            G.world.ships[owner].carObject.Car.HBrake = 0;
            //Disable Car
            G.world.ships[owner].carObject.occupied = false;
            // Clearing carObject must come after the lines above, which still read it, and lets
            // GetInCar search again.
            G.world.ships[owner].carObject = null;
            driving = false;
            
            // set camerdistance back to normal
            G.camera.cameraDistance = 14;
            G.world.ships[owner].drivingVehicle=false;
            return driving;
        }

        /// <summary>
        /// Replaces the current body with a new capsule at the same position and orientation and
        /// doubles the render scale. The box stays reachable through refToOriginalBody.
        /// </summary>
        public void GetOnBike() {
            Vector3 scaleedit = new Vector3(2, 2, 2);

            //Store Info
            Matrix orientation = PhysicsBody.Orientation;
            Vector3 position = PhysicsBody.Position;
            
            //Disable Old Body
            body.DisableBody();
            
            //Create New Body
            body = new JigLibX.Physics.Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            float capsuleWidth = 1;
            float capsuleLength = 2;

            collision.AddPrimitive(
                new Capsule(
                    Vector3.Transform(new Vector3(-0.5f, 0, 0), orientation),
                    Matrix.Identity,
                    capsuleWidth, capsuleLength),
                (int)MaterialTable.MaterialID.BouncyNormal);

            body.CollisionSkin = collision;

            //Updating Vars
            Vector3 com = SetMass(2f);
            body.MoveTo(position, orientation);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();
            scale = scaleedit;
        }

        public override void Update(GameTime gameTime) {

            G.game.Window.Title = this.PhysicsBody.Position.ToString();
            // Frame time builds up only while speed is above 1, so a player standing still never
            // changes frame.
            if (PhysicsBody.Velocity.Length() > 1.0f) timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceLastFrame > millisecondsPerFrame) {

                // direction2 is the facing (local Backward rotated by the orientation) and
                // direction1 the unit velocity. Their dot product chooses running forward, running
                // backward or stepping sideways.
                Vector3 direction2 = Vector3.Transform(Vector3.Backward, PhysicsBody.Orientation);
                Vector3 direction1 = PhysicsBody.Velocity;
                direction1.Normalize();
                // Moving along the facing steps frames forward and wraps to 0 on reaching Count -
                // 5; with 20 models the frames cycle 0 to 14.
                if (Vector3.Dot(direction1, direction2) >= .25f) {
                    currentFrame++;
                    if (currentFrame >= G.player1Models.Count - 5) {

                        currentFrame = 0;
                    }
                } else if (Vector3.Dot(direction1, direction2) < -.25f) {
                    currentFrame--;
                    if (currentFrame < 1) {
                        currentFrame = 12;
                    }


                } else if (Vector3.Dot(direction1, Vector3.Up) * Vector3.Dot(direction1, Vector3.Up) < .065f) {
                    currentFrame++;
                    if (currentFrame > 9) {
                        currentFrame = 2;

                    } else if (currentFrame == 5) {
                        currentFrame = 8;
                    }
                }



                timeSinceLastFrame = 0;
            }

            // While driving, collision is the car's skin, so these are the car's contacts: zombies
            // then do no harm but vomit still does. Damage is 100 times the round's zombie
            // strength for each contact on each update.
            foreach (CollisionInfo info in collision.Collisions) {
                if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin0.Owner != null) {
                    // Either skin of a pair can be this player's, so the other one is whichever is
                    // not PhysicsSkin.
                    if (info.SkinInfo.Skin1 == PhysicsSkin) {
                        otherSkin = info.SkinInfo.Skin0;
                    } else {
                        otherSkin = info.SkinInfo.Skin1;
                    }

                    if (otherSkin.Owner.owner is ZombieObject) {
                        if (otherSkin.Owner.owner.Enabled && !driving) {
                            G.world.ships[owner].Damage(100 * G.round.zombieStrength);
                        }
                    } else if (otherSkin.Owner.owner is VomitObject) {
                        if (otherSkin.Owner.owner.Enabled) {
                            G.world.ships[owner].Damage(100 * G.round.zombieStrength);
                        }
                    } else if (otherSkin.Owner.owner is MissionObject) {
                        ((MissionObject)otherSkin.Owner.owner).GetPickedUp(this);
                    }
                }
            }

            // While held, the player is pinned at rexOffset in the rex's frame. model is nulled so
            // base Update draws no legs. Once the rex body is disabled the hold ends, and models
            // return on the next update.
            if ( gettingAttackedByRex ) {
                if ( attackingRex.PhysicsBody.IsBodyEnabled ) {
                    PhysicsBody.Position=attackingRex.PhysicsBody.Position+Vector3.Transform(rexOffset, attackingRex.PhysicsBody.Orientation);
                    droppedAnObject = true;
                    model = null;
                } else { // the rex killed himself, so this player should always be picked up
                    gettingAttackedByRex = false;
                }
            } else {
                PrepareModels();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Places the player at twice rexOffset from the rex and wakes the body; with no rex
        /// recorded it only clears the flag.
        /// </summary>
        public void GetOutOfMouth() {
            gettingAttackedByRex = false;
            if (attackingRex != null) {
                PhysicsBody.Position = attackingRex.PhysicsBody.Position + Vector3.Transform(2 * rexOffset, attackingRex.PhysicsBody.Orientation);
                attackingRex = null;
                PhysicsBody.SetActive();
            }
        }

        /// <summary>
        /// Update calls this before base.Update, so the legs model chosen here is the one base
        /// Update queues. On a bike the model is left as it was, and while driving it is nulled so
        /// nothing is drawn.
        /// </summary>
        public void PrepareModels() {
            switch (Round.gameMode) {
                case Round.GameMode.combat:
                case Round.GameMode.fpsCombat:
                case Round.GameMode.waiting:
                    int stance = G.world.ships[owner].GetStance();
                    switch (stance) {
                        case (int)G.WeaponStance.onBike:
                            break;
                        case (int)G.WeaponStance.driving:
                            Model = null;
                            return;
                        case (int)G.WeaponStance.carrying:
                            // Below speed 0.5 the standing model 12 is shown, otherwise the
                            // current walk frame.
                            if (PhysicsBody.Velocity.Length() < 0.5f) model = G.player1Models[12];
                            else model = G.player1Models[currentFrame];

                            // The torso is tilted by the ship's pitch about X before the body
                            // rotation, raised 0.4 above the body, and its model is picked by the
                            // stance number; carrying shows no weapon.
                            torso.world = Matrix.CreateScale(scale) * Matrix.CreateRotationX(G.world.ships[owner].pitch) * body.Orientation * Matrix.CreateTranslation(body.Position + 0.4f * Vector3.Up);
                            torso.model = G.player1Models[stance];
                            torso.specialTexture = modelTexture;
                            G.positionedModels.Add(torso);
                            return;
                        default:
                            if (PhysicsBody.Velocity.Length() < 0.5f) model = G.player1Models[12];
                            else model = G.player1Models[currentFrame];

                            torso.world = Matrix.CreateScale(scale) * Matrix.CreateRotationX(G.world.ships[owner].pitch) * body.Orientation * Matrix.CreateTranslation(body.Position + 0.4f * Vector3.Up);
                            torso.model = G.player1Models[stance];
                            torso.specialTexture = modelTexture;
                            G.positionedModels.Add(torso);

                            // The weapon shares the torso's world transform, so it follows the
                            // same pitch.
                            weapon = new G.PositionedModel(G.world.ships[owner].WeaponModel(), torso.world);
                            G.positionedModels.Add(weapon);
                            break;
                    }
                    break;
                // Construction mode uses the unpitched WorldMatrix for the torso and leaves its
                // model unchanged.
                case Round.GameMode.construction:
                    if (PhysicsBody.Velocity.Length() < 0.5f) model = G.player1Models[12];
                    else model = G.player1Models[currentFrame];

                    pm = new G.PositionedModel(model, WorldMatrix, modelTexture);
                    G.positionedModels.Add(pm);
                    torso.world = WorldMatrix;
                    torso.specialTexture = modelTexture;
                    G.positionedModels.Add(torso);

                    break;
            }

        }
    }
}
