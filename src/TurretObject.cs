/*
 * An automatic turret that turns toward an assigned zombie target, fires bullets in bursts and can
 * be knocked loose when damaged. Each Update with a target set rotates the gun toward it by a
 * capped step and passes the angle to Shoot. Shoot counts down fireDelay and calls FireTurret when
 * aimed within 0.01 radians. The gun model is queued in G.positionedModels every frame whether or
 * not there is a target, and the constructor registers the turret in G.activeTurrets.
 */
using System;
using System.Linq;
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
    public class TurretObject : PhysicObject
    {
        protected Model gunModel = G.genericTurretModel;
        private G.PositionedModel pm;
        /// <summary>
        /// Shots fired at the current target; the third shot ends the burst and clears the target.
        /// </summary>
        private int shotCount = 0;
        protected int owner;
        protected int damageAmount;
        /// <summary>
        /// Countdown in Update calls until the next shot may be fired; 0 lets the first aimed shot
        /// go at once.
        /// </summary>
        protected int fireDelay;
        /// <summary>
        /// Radians per millisecond of elapsed game time, used as the turning cap in Update.
        /// </summary>
        protected const float rotationRadiansPerSecond = .006f;
        public ZombieObject target;
        /// <summary>
        /// Gun heading about Y in radians; 0 points along Vector3.Forward.
        /// </summary>
        protected float rotation;

        public TurretObject(int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            :base(game, model)
        {
            damageAmount = 3400;
            this.owner = owner;
            G.activeTurrets.Add(this);

            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new Box(-0.5f * sideLengths, orientation, 0.98f * sideLengths), 
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            body.EnableBody();
            
            this.scale = sideLengths;

            this.model = model;
            
            if (modelTexture == null)
            {
                modelTexture = modelTexture;
            }       
        }

        public void Damage(int amount)
        {
            condition -= amount;
            G.structureParticles.AddParticle(PhysicsBody.Position,Vector3.Zero);

            // The turret stays immovable until condition falls under 500; from 1000, a 600 hit
            // leaves 400 and frees it.
            if (condition < 500)
            {
                PhysicsBody.Immovable = false;
            }

        }
        public void Damage(int amount, Vector3 pos)
        {
            condition -= amount;
            G.structureParticles.AddParticle(pos, Vector3.Zero);

            // This overload frees the turret only below 200 and places the particle at the hit
            // point.
            if (condition < 200)
            {
                PhysicsBody.Immovable = false;
            }

        }

        public override void Update(GameTime gameTime)
        { 
            if (target != null)
            {
                // heading and dirToTarget both use (-X, Z), so heading matches Vector3.Forward
                // turned by rotation: rotation 0 gives (0, -1), which is the world direction (0,
                // 0, -1).
                Vector2 heading = new Vector2((float)Math.Sin(rotation), -(float)Math.Cos(rotation));
                Vector2 left = new Vector2(-heading.Y, heading.X);

                Vector2 dirToTarget = new Vector2(this.PhysicsBody.Position.X - target.PhysicsBody.Position.X, target.PhysicsBody.Position.Z - this.PhysicsBody.Position.Z);

                dirToTarget.Normalize();

                // The dot product gives the unsigned angle from 0 to π, and the sign of the dot
                // with the left vector picks the turning direction.
                float angle = (float)Math.Acos(Vector2.Dot(dirToTarget, heading));

                float side = Vector2.Dot(dirToTarget, left) > 0 ? 1.0f : -1.0f;

                if (angle > 0)
                {
                    // Turning is capped at 0.006 rad per elapsed millisecond, about 0.1 rad at 16
                    // ms, and the step is never larger than the remaining angle.
                    rotation += side * Math.Min(angle, gameTime.ElapsedGameTime.Milliseconds * rotationRadiansPerSecond);
                }

                // Shoot gets the angle measured before this turn.
                Shoot(ref angle);
            }
            // The gun is drawn 1.25 units above the body centre, turned by rotation.
            pm = new G.PositionedModel(gunModel, Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(this.body.Position + 1.25f*Vector3.Up));

            G.positionedModels.Add(pm);
            base.Update(gameTime);
        }

        public virtual void Shoot(ref float angleDiff)
        {
            if (fireDelay > 0)
            {
                fireDelay--;
            }
            else
            {
                if (angleDiff < .01f)
                {
                    fireDelay = 30;


                    FireTurret(rotation);
                    shotCount++;
                    if (shotCount >= 3)
                    {
                        shotCount = 0;
                        target = null;
                    }
                }
            }
        }

        public virtual void FireTurret(float rotation)
        {
            // Targets farther than 50 units are not fired at, though Shoot still counts the shot
            // and resets fireDelay.
            if ((this.PhysicsBody.Position - target.PhysicsBody.Position).Length() < 50f)
            {
                Vector3 worldPos = PhysicsBody.Position;
                Vector3 direction = Vector3.Forward;

                direction = Vector3.Transform(direction, Matrix.CreateRotationY(rotation));

                worldPos += direction + 1.4f *Vector3.Up;

                BulletObject bullet = new BulletObject(owner, G.game, G.sphere, new Vector3(.5f, .5f, .5f), Matrix.Identity, worldPos, damageAmount);
                bullet.PhysicsBody.Velocity = G.bulletSpeed * direction;

                // Fire and smoke start at the muzzle, drifting at one fifth of the bullet's
                // velocity.
                G.fireParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity / 5f);
                G.smokeParticles.AddParticle(bullet.PhysicsBody.Position, bullet.PhysicsBody.Velocity / 5f);

                bullet.PhysicsBody.ApplyGravity = false;
                bullet.PhysicsBody.Mass = .001f;

                G.game.Components.Add(bullet);

                G.world.AudioManager.PlayFire("tiger");
            }
        }

        public override Matrix WorldMatrix
        {
            get
            {
                Matrix worldMatrix = Matrix.CreateScale(scale) * body.Orientation *
                                    Matrix.CreateTranslation(body.Position);

                return worldMatrix;
            }
        }
    }
}
