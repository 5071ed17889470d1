/*
 * Implements a missile that flies under physics and explodes on impact or after a fixed number of
 * updates. Each Update leaves a smoke trail and checks the missile's collisions. A zombie hit
 * damages the zombie and adds score to the firing ship; a solid object just ends the flight. Any
 * sharp change in velocity turns gravity on. DestroyBullet plays the explosion sound and spawns
 * fire, smoke and a SplashObject. It then disables the body and removes the missile from the game.
 */
using System.Collections.Generic;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
    public class MissileObject : PhysicObject
    {
        /// <summary>
        /// Index of the firing ship in G.world.ships, used for scoring and passed on to the splash.
        /// </summary>
        public int owner;
        public int damageAmount = 0;
        /// <summary>
        /// Lowered by 16 on each update, so the missile lasts 125 updates however long each frame
        /// takes.
        /// </summary>
        protected float lifeTime = 2000f;

        public MissileObject(int owner, Game game, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position, int damageAmount)
            : base(game, model)
        {
            this.owner = owner;

            // Create a Body
            body = new Body();
            body.owner = this;

            this.damageAmount = damageAmount;

            // Give the Body a collision skin
            collision = new CollisionSkin(body);
            // Unlike BoxObject, the collision box here uses the full side lengths.
            collision.AddPrimitive(new Box(-0.5f * sideLengths, orientation, sideLengths),
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            // Set the Body's location.
            body.MoveTo(position, orientation);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            // Don't forget to tell the Body to update its 
            // collision information.
            body.EnableBody();

            scale = sideLengths;

            this.model = model;
            this.modelTexture = modelTexture;

            
        }

        public override void Update(GameTime gameTime)
        {
            // The trail particle is placed a tenth of the velocity behind the missile, which keeps
            // it behind the model.
            G.smokeParticles.AddParticle(this.PhysicsBody.Position - PhysicsBody.Velocity / 10f, Vector3.Zero);

            foreach (CollisionInfo colInfo in this.collision.Collisions)
            {
                if (colInfo.SkinInfo.Skin1 != null && colInfo.SkinInfo.Skin1.Owner != null)
                {
                    if (colInfo.SkinInfo.Skin1.Owner.owner is ZombieObject)
                    {
                        // The score gained is the damage divided by 200 in integer arithmetic, so
                        // 4000 damage adds 20 points and anything under 200 adds none.
                        G.world.ships[owner].PlayerScore += damageAmount / 200;
                        ((ZombieObject)colInfo.SkinInfo.Skin1.Owner.owner).DamageZombie(damageAmount, true);
                        // Returning at once skips further collisions and base.Update for a missile
                        // that has already been removed.
                        DestroyBullet();
                        return;
                    }
                    if (colInfo.SkinInfo.Skin1.Owner.owner is SolidObject)
                    {
                        DestroyBullet();
                        return;
                    }
                }
            }

            // A velocity change of more than 0.1 between steps means the missile was deflected,
            // and from then on it falls under gravity.
            if ((PhysicsBody.OldVelocity - PhysicsBody.Velocity).Length() > 0.1f)
            {
                
                PhysicsBody.ApplyGravity = true;
            }
            

            lifeTime -= 16f;
            if (lifeTime < 0f)
            {
                DestroyBullet();
            }

            base.Update(gameTime);
        }


        public void DestroyBullet()
        {
            G.world.AudioManager.PlayCue("explosionShockwave");

            // Five fire and five smoke particles go at the same point with no velocity, which
            // forms the explosion burst.
            for (int i = 0; i < 5; i++)
            {
                G.fireParticles.AddParticle(this.PhysicsBody.Position, Vector3.Zero);
                G.smokeParticles.AddParticle(this.PhysicsBody.Position, Vector3.Zero);
            }

            // The splash is a 10 by 1 by 10 object carrying the same owner, so splash effects can
            // be credited to the firing ship.
            SplashObject splashObject = new SplashObject(this.owner, this.Game, null, new Vector3(10f, 1f, 10f), Matrix.Identity, this.PhysicsBody.Position);
            G.game.Components.Add(splashObject);

            this.PhysicsBody.DisableBody();
            G.game.Components.Remove(this);
        }
    }
}
