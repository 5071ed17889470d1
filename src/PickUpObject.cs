/*
 * A weapon pickup that sits in the physics world as a one-unit box, spins in place when drawn, and
 * hands its weapon to the first player it touches who is not carrying anything. Update runs the
 * cycle. While carried, it waits for the carrier to drop it. Otherwise, once the recentlyDropped
 * countdown ends, it scans its contacts for such a player and, failing that, counts toward expiry,
 * removing itself once the count passes 6000. The body's orientation is reset every update, so all
 * visible rotation comes from WorldMatrix.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;

namespace Aoob2
{
    public class PickUpObject : UpgradeObject
    {
        private int expireTime = 0;
        private G.weaponChoices weaponType;

        public virtual void PlaceInInventory(PlayerObject playerObject)
        {
            // Every ship whose playerObject is the given player receives the weapon; when none
            // matches, the call does nothing.
            foreach(Ship ship in G.world.ships)
            {
                if (ship.playerObject == playerObject)
                {
                    ship.PickUpWeapon(weaponType);
                }
            }
        }


        public PickUpObject(Game game, Vector3 position, Model model, G.weaponChoices weaponType)
            : base(game, model)
        {
            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);

            collision.AddPrimitive(new Box(-0.5f * Vector3.One,
                Matrix.Identity, Vector3.One), new MaterialProperties(0.8f, 0.8f, 0.7f));
            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);
            body.MoveTo(position, Matrix.Identity);
            // The skin is shifted by the negative of the centre of mass returned by SetMass, so
            // the body's position sits at that centre.
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(
                -com, Matrix.Identity));
            body.EnableBody();

            scale = Vector3.One;
            this.model = model;
            this.weaponType = weaponType;
        }

        float rot = 0.0f;
        public override Matrix WorldMatrix
        {
            get
            {
                // rot grows by 0.05 on every read of the property, not per unit of time, so the
                // spin rate follows how often the matrix is fetched.
                rot += 0.05f;
                return Matrix.CreateTranslation(new Vector3(0.1f, -0.25f, -0.5f))
                    * Matrix.CreateRotationY(rot) 
                    * Matrix.CreateScale(2.0f)
                        * body.Orientation *
                    Matrix.CreateTranslation(body.Position);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if(beingCarried)
            {
                if(carrier.droppedAnObject)
                {
                    BeDropped();
                    // Resetting the counter gives a dropped pickup its full lifetime again.
                    expireTime = 0;
                }
            }
            else
            {
                if (recentlyDropped > 0)
                    recentlyDropped--;
                else
                {
                    foreach (CollisionInfo info in collision.Collisions)
                    {
                        if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin0.Owner != null)
                        {
                            if (info.SkinInfo.Skin1 == PhysicsSkin)
                                otherSkin = info.SkinInfo.Skin0;
                            else
                                otherSkin = info.SkinInfo.Skin1;

                            // Only a player who is not already carrying something collects it; the
                            // break stops the scan so the weapon is granted once.
                            if (otherSkin.Owner.owner is PlayerObject &&
                                !((PlayerObject)otherSkin.Owner.owner).carrying)
                            {
                                body.DisableBody();
                                G.game.Components.Remove(this);
                                G.Beacons.Remove(this);
                                PlaceInInventory((PlayerObject)otherSkin.Owner.owner);
                                break;
                            }
                        }
                    }

                    // Post-increment means the check sees 0, 1, 2 and so on, and first succeeds
                    // when the counter reads 6001, on the 6002nd update that reaches it.
                    if( expireTime++ > 6000)
                    {
                        PhysicsBody.DisableBody();
                        G.game.Components.Remove(this);
                    }
                }
            }
            PhysicsBody.Orientation = Matrix.Identity;
            base.Update(gameTime);
        }
    }
}
