/*
 * Zombie variant that walks through animation frames 0 to 10 and, once its frame is above 11,
 * stands still to play an attack that launches a vomit projectile at frame 15. Each update
 * advances the animation first. It then applies burn damage, turns and moves toward the target
 * ship's player, and bends the velocity after collisions. It picks the model for the current frame
 * before handing off to the base update. The drawn model is shifted 0.65 units below the physics
 * body through WorldMatrix.
 */
using System;
using System.Linq;
using JigLibX.Physics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using JigLibX.Collision;
using JigLibX.Geometry;
using Microsoft.Xna.Framework.Audio;


namespace Aoob2
{
    class DiloObject : ZombieObject
    {
        /// <summary>
        /// Used only by WorldMatrix to lower the drawn model relative to the physics body.
        /// </summary>
        private Vector3 offset = new Vector3(0f, -0.65f, 0f);

        public DiloObject(int target, Microsoft.Xna.Framework.Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(target, game, model, sideLengths, orientation, position)
        {
            // Random.Next excludes the upper bound, so any texture in the list can be chosen; an
            // empty list would throw.
            modelTexture = G.diloTextures[PhysicObject.random.Next(0, G.diloTextures.Count)];
        }

        public override void Update(GameTime gameTime)
        {
            // The walking branch wraps to 0 when it reaches 11, so this attack branch runs only
            // after currentFrame has been set above 11.
            if (currentFrame > 11)
            {
                // The zombie is frozen in place for the whole attack sequence.
                PhysicsBody.Velocity = Vector3.Zero;
                if (currentFrame == 15)
                {
                    // Stepping past 15 right away, with the timer reset, makes the projectile
                    // spawn once per attack and not on every update spent at frame 15.
                    currentFrame += 1;
                    timeSinceLastFrame = 0;

                    Vector3 positionVal = PhysicsBody.Position;
                    Vector3 vec = Vector3.Backward;
                    vec = Vector3.Transform(vec, base.PhysicsBody.Orientation);
                    // The vomit starts one unit along the facing and two units up, then flies at
                    // 25 units per second along the same facing.
                    positionVal += vec + 2 * Vector3.Up;
                    VomitObject v = new VomitObject(G.game, G.sphere,
                        new Vector3(0.5f, 0.5f, 0.5f), Matrix.Identity, positionVal, this);
                    v.PhysicsBody.Velocity = 25f * vec;
                    v.PhysicsBody.Mass = 0.001f;
                    G.game.Components.Add(v);
                }

                //animated spell
                timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
                if (timeSinceLastFrame > millisecondsPerFrame)
                {
                    currentFrame += 1;
                    timeSinceLastFrame = 0;

                    // Running past the last model wraps to frame 0, which ends the attack and
                    // returns to walking.
                    if (currentFrame >= G.diloModels.Count)
                    {
                        currentFrame = 0;
                    }
                }
            }
            else
            {
                //animate like the basic zombie
                if (Vector3.Distance(Vector3.Zero, base.PhysicsBody.Velocity) > 2)
                {
                    timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
                    if (Vector3.Distance(Vector3.Zero, base.PhysicsBody.Velocity) > 6)
                    {
                        timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
                if (timeSinceLastFrame > millisecondsPerFrame)
                {
                    currentFrame += 1;
                    // Frame 11 is never shown while walking; the count check also guards a model
                    // list shorter than 11.
                    if (currentFrame == 11 || currentFrame >= G.diloModels.Count)
                    {
                        currentFrame = 0;
                    }
                    timeSinceLastFrame = 0;
                }
            }



            if (onFire)
            {
                // Burning adds 10 damage on every update, not scaled by elapsed time.
                damage += 10;
                // About one update in five shows flames and smoke. Inside that, a 1-in-100 roll
                // puts the fire out, so roughly 1 update in 500 ends burning.
                if (random.Next(0, 10) < 2)
                {
                    G.fireParticles.AddParticle(base.PhysicsBody.Position, .5f * base.PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(base.PhysicsBody.Position, .5f * base.PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(base.PhysicsBody.Position, .5f * base.PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(base.PhysicsBody.Position, .5f * base.PhysicsBody.Velocity);
                    G.smokeParticles.AddParticle(base.PhysicsBody.Position, 0.5f * base.PhysicsBody.Velocity + Vector3.Up);

                    if (random.Next(0, 100) < 1)
                    {
                        onFire = false;
                    }
                    spreadOutTime = 2000;
                    // Negating (zombie minus target) gives the XZ direction from the zombie to its
                    // target's player, held for 2000 in spreadOutTime.
                    spreadOutDirection = -new Vector2(base.PhysicsBody.Position.X - G.world.ships[target].playerObject.PhysicsBody.Position.X,
                        base.PhysicsBody.Position.Z - G.world.ships[target].playerObject.PhysicsBody.Position.Z);
                    spreadOutDirection.Normalize();
                }
                // Checked only while burning, so burn damage alone can finish the zombie here.
                if (damage >= startingHealth)
                {
                    KillZombie();
                }
            }
            TurnTowardsTarget(gameTime);
            MoveTowardsTarget();

            // After a collision the horizontal speed is kept but turned along backwardVector as
            // the body faces, and the vertical speed is restored. For example, velocity (3, -1, 4)
            // becomes 5 times the facing direction plus (0, -1, 0).
            if (CollisionCount > 0)
            {
                float vt = base.PhysicsBody.Velocity.Y;
                downComponent = base.PhysicsBody.Velocity;
                downComponent.Normalize();
                backwardVector.Y = 0;
                float v = PhysicsBody.Velocity.X * PhysicsBody.Velocity.X + PhysicsBody.Velocity.Z * PhysicsBody.Velocity.Z;
                PhysicsBody.Velocity = (float)System.Math.Sqrt(v) * Vector3.Transform(backwardVector, PhysicsBody.Orientation);
                PhysicsBody.Velocity += Vector3.Up * vt;
            }
            // The model is chosen after all frame changes above, so the drawn frame matches this
            // update; currentFrame must stay below diloModels.Count.
            model = G.diloModels[currentFrame];
            base.Update(gameTime);
        }


        public override Matrix WorldMatrix
        {
            get
            {
                // Scales, rotates, then moves to the body position plus offset, so the sink below
                // the body is not rotated.
                return Matrix.CreateScale(scale) * body.Orientation * 
                    Matrix.CreateTranslation(body.Position + offset);
            }
        }
    }
}
