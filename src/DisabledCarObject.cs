/*
 * An immovable wrecked car that the player repairs by adding wheels; once repaired, it is swapped
 * for a drivable CarObject. The constructor builds a two-box collision skin, places four
 * cinder-block models around the body and a gatling model on top. Update checks this frame's
 * contacts for a player, to post a hint, and adds the blocks (plus the turret when carWeaponType
 * is 1) to G.positionedModels. Repeated PutWheelOnCar calls turn blocks into wheels one at a time.
 * The call after three wheels retires this object, spawns the car at the same pose and marks the
 * round's mission over.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Math;

namespace Aoob2
{
    public class DisabledCarObject : PhysicObject
    {
        private G.PositionedModel turret;
        /// <summary>
        /// Count of wheels fitted so far; it also indexes the next block to turn into a wheel, so
        /// it runs from 0 to 3.
        /// </summary>
        private int wheelsOnTheCar;

        /// <summary>
        /// Passed to the spawned CarObject; a value of 1 also makes the turret model show on the
        /// wreck.
        /// </summary>
        public int carWeaponType;

        /// <summary>
        /// One cinder block per corner; PutWheelOnCar raises and reskins them in index order.
        /// </summary>
        G.PositionedModel[] blocks = new G.PositionedModel[4];

        public DisabledCarObject(Game game, Model model,
            Matrix orientation, Vector3 position)
            : base(game, model)
        {
            // Lifts the body 0.1 so the box, whose bottom sits at local Y 0, starts just above the
            // spawn height.
            position += Vector3.Up * 0.1f;

            float LENGTH = 6.875f;
            float WIDTH = 2.875f;
            float HEIGHT = 2f;

            // With these sizes, boxMin is (-3.4375, 0, -1.4375), boxMax is (3.4375, 2, 1.4375) and
            // size is (6.875, 2, 2.875).
            Vector3 boxMin = new Vector3(-0.5f * LENGTH,
                  0.0f, -WIDTH * 0.5f);
            Vector3 boxMax = new Vector3(0.5f * LENGTH,
                HEIGHT, WIDTH * 0.5f);
            Vector3 size = boxMax - boxMin;

            float bottom = 0.4f;

            Vector3 max = boxMax;
            // max.Y becomes 2 - 0.4 * 2 = 1.2, so the lower box covers the bottom 60% of the
            // height at full length and width: sides (6.875, 1.2, 2.875).
            max.Y -= bottom * size.Y;

            Box bottomBox = new Box(boxMin, Matrix.Identity,
                max - boxMin);

            Vector3 min = boxMin;
            // The upper box starts at Y 0.8, overlapping the lower one up to 1.2. It is trimmed 5%
            // at the -X end, 30% at the +X end and 10% on each side, spanning X -3.09375 to 1.375
            // and Z ±1.29375, which gives sides (4.46875, 1.2, 2.5875).
            min.Y += bottom * size.Y;

            max = boxMax;
            min.X += size.X * 0.05f;
            max.X -= size.X * 0.3f;
            min.Z *= 0.9f;
            max.Z *= 0.9f;

            Box topBox = new Box(min, Matrix.Identity,
                max - min);

            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            collision.RemoveAllPrimitives();
            collision.AddPrimitive(bottomBox,
                new MaterialProperties(0.3f, 0.5f, 0.3f));
            collision.AddPrimitive(topBox,
                new MaterialProperties(0.3f, 0.5f, 0.3f));
            body.CollisionSkin = collision;
            body.MoveTo(position, orientation);
            // Immovable keeps the wreck fixed under contacts; the blocks and turret below are
            // placed once from this position.
            body.Immovable = true;
            body.EnableBody();
            this.model = model;
            this.modelTexture = modelTexture;

            // Corner offsets are in world axes, not turned by the orientation: ±2 along X and ±1.4
            // along Z from the centre, 0.2 up.
            blocks[0] = new G.PositionedModel(G.cinderBlockModel, Matrix.CreateTranslation(PhysicsBody.Position + new Vector3(2, 0.2f, 1.4f)));
            blocks[1] = new G.PositionedModel(G.cinderBlockModel, Matrix.CreateTranslation(PhysicsBody.Position + new Vector3(-2, 0.2f, 1.4f)));
            blocks[2] = new G.PositionedModel(G.cinderBlockModel, Matrix.CreateTranslation(PhysicsBody.Position + new Vector3(-2, 0.2f, -1.4f)));
            blocks[3] = new G.PositionedModel(G.cinderBlockModel, Matrix.CreateTranslation(PhysicsBody.Position + new Vector3(2, 0.2f, -1.4f)));

            turret = new G.PositionedModel(G.gatlingModel,
                Matrix.CreateTranslation(PhysicsBody.Position + Vector3.Up * 2.25f));

        }

        public override void Update(GameTime gameTime)
        {
            foreach (CollisionInfo info in collision.Collisions)
            {
                if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin0.Owner != null)
                {

                    // Whichever skin is not this object's belongs to the other party in the
                    // contact.
                    if (info.SkinInfo.Skin1 == this.PhysicsSkin)
                        otherSkin = info.SkinInfo.Skin0;
                    else
                        otherSkin = info.SkinInfo.Skin1;


                    // Body.owner holds the game object, just as the constructor sets it for this
                    // body.
                    if (otherSkin.Owner.owner is PlayerObject)
                    {
                        G.messageToAll = "Find wheels and repair the car!";
                    }
                }
            }
            // The blocks are added to the shared model list again on every Update.
            for (int j = 0; j < 4; ++j)
            {
                G.positionedModels.Add(blocks[j]);
                base.Update(gameTime);
            }
            if (carWeaponType == 1)
            {
                G.positionedModels.Add(turret);
                base.Update(gameTime);
            }
        }

        public override Matrix WorldMatrix
        {
            get
            {
                // Scale is applied first, then rotation, then translation to the body position.
                return Matrix.CreateScale(scale)
                    * body.Orientation
                    * Matrix.CreateTranslation(body.Position);
            }
        }

        /// <summary>
        /// The first three calls lift block 0, then 1, then 2 by 0.25 and swap its model for a
        /// wheel. The fourth call, with wheelsOnTheCar at 3, replaces the wreck, so block 3 never
        /// becomes a wheel.
        /// </summary>
        public void PutWheelOnCar()
        {
            if (wheelsOnTheCar < 3)
            {
                blocks[wheelsOnTheCar].world = blocks[wheelsOnTheCar].world * Matrix.CreateTranslation(new Vector3(0, 0.25f, 0));
                blocks[wheelsOnTheCar++].model = G.wheelModel;
            }
            else
            {
                // The wreck leaves the components and its body is disabled before the car is moved
                // to the same position and orientation, so the two bodies are never active in one
                // place together.
                G.game.Components.Remove(this);
                PhysicsBody.DisableBody();
                CarObject carObject = new CarObject(G.game, G.carModel, G.wheelModel, true, true,
                        60, 5f + 0f, 4.7f + 0f, 5f + 0f, 0.2f, .5f + 0f, 0.05f + 0f, .45f + 0f, .3f + 0f,
                        1, 520, G.physicSystem.Gravity.Length(),
                        carWeaponType, 0);

                carObject.Car.Chassis.Body.MoveTo(body.Position, body.Orientation);
                {
                    carObject.Car.EnableCar();
                    // AllowFreezing false keeps the new chassis from being put to sleep by the
                    // physics system.
                    carObject.Car.Chassis.Body.AllowFreezing = false;
                    G.carObjects.Add(carObject);
                    G.game.Components.Add(carObject);
                }
                G.round.missionOver = true; // this says that the mission is over for all players

            }
        }


    }
}
