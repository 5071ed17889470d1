/*
 * Models a short-lived projectile. The constructor gives it a box skin centred on its centre of
 * mass. Each Update walks the skin's collisions, damaging zombies and crediting the firing ship's
 * score, then ages the bullet. It removes the bullet from the game's components when it hits
 * something solid or runs out of life. Magnum bullets share this Update but keep flying through
 * zombies, and WorldMatrix spins the model one radian about Z per update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using JigLibX.Vehicles;
using JigLibX.Utils;

namespace Aoob2
{
    public class BulletObject : PhysicObject
    {
        /// <summary>
        /// Index into G.world.ships of the ship whose score is credited for hits.
        /// </summary>
        public int owner;
        public int damageAmount;
        protected float lifeTime;
        private float bulletRotation;
        public BulletObject(int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position, int damageAmount)
            :base(game, model)
        {
            this.model = model;
            lifeTime = 2000f;
            this.owner = owner;
            body = new Body();
            body.owner = this;
            this.damageAmount = damageAmount;
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new Box(-0.5f * sideLengths, Matrix.Identity, sideLengths), 
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, orientation);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            body.EnableBody();
            
            this.scale = sideLengths;

            this.model = model;

            if (modelTexture == null)
            {
                modelTexture = modelTexture;
            }       
        }
        public override void Update(GameTime gameTime)
        {
            foreach (CollisionInfo info in collision.Collisions)
            {
                if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner!=null)
                {
                    if (info.SkinInfo.Skin1.Owner.owner is ZombieObject)
                    {
                        // Score gained is damageAmount / 200 in integer division, so 2000 damage
                        // adds 10 and 3400 adds 17.
                        G.world.ships[owner].PlayerScore += damageAmount / 200;
                        ((ZombieObject)info.SkinInfo.Skin1.Owner.owner).DamageZombie(damageAmount, true);

                        if(this is MagnumBulletObject)
                        {
                            // Restoring the pre-collision velocity and stepping 2 units onward
                            // along it lets a magnum bullet carry on through the zombie instead of
                            // bouncing off.
                            this.PhysicsBody.Velocity = this.PhysicsBody.OldVelocity;
                            
                            Vector3 dir =  this.PhysicsBody.Velocity;
                            dir.Normalize();
                            
                            this.PhysicsBody.Position+=2f*dir;
                        }
                        else
                        {
                            DestroyBullet();
                            // Leaving the loop after destruction stops further collisions from
                            // being handled for a bullet already removed.
                            break;
                        }
                    }

                    if (info.SkinInfo.Skin1.Owner.owner is SolidObject)
                    {
                        DestroyBullet();
                        break;
                    }
                }

            }

            // A velocity change over 0.1 in one step means the bullet was deflected, and from then
            // on it falls under gravity.
            if ((PhysicsBody.OldVelocity - PhysicsBody.Velocity).Length() > .1f)
            {
                PhysicsBody.ApplyGravity = true;
            }

            // Life drops by a fixed 24 per update, not by elapsed time: 2000 runs out on the 84th
            // update (2000 - 84 × 24 = -16).
            lifeTime -= 24f;
            if (lifeTime < 0)
            {
                DestroyBullet();
            }

            bulletRotation++;

            // base.Update still runs on the update that destroyed the bullet.
            base.Update(gameTime);
        }

        public void DestroyBullet()
        {
            PhysicsBody.DisableBody();
            G.game.Components.Remove(this);
        }

        public override Matrix WorldMatrix
        {
            get
            {
                Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationZ(bulletRotation) * body.Orientation *
                                    Matrix.CreateTranslation(body.Position);

                return worldMatrix;
            }
        }
    }
}
