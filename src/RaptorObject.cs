/*
 * A zombie variant whose animation, burning and contact movement are handled here before the base
 * update. Its animation frame advances faster with speed, and the frame number picks the model
 * from G.raptorModels. While on fire it takes damage, emits flames and may die. While touching
 * anything, it keeps its horizontal speed but moves it onto its facing.
 */
using System;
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
    class RaptorObject : ZombieObject
    {
        /// <summary>
        /// Draws the model 0.55 below the physics body's position; used only by WorldMatrix.
        /// </summary>
        Vector3 offset = new Vector3(0, -0.55f, 0);

        public RaptorObject(int target, Game game, Model model,
            Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(target, game, model, sideLengths, orientation, position)
        {
            attackFrameStart = 21;
            // Picks one texture at random from the list; Next's upper bound is exclusive, so every
            // index is valid.
            modelTexture = G.raptorTextures[random.Next(0, G.raptorTextures.Count)];
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            float originalY;

            Vector3 velocity = this.PhysicsBody.Velocity;
            // Above speed 2 the frame timer gets elapsed milliseconds once, and above 6 twice, so
            // a fast raptor animates at double rate.
            if (velocity.Length() > 2.0f)
            {
                timeSinceLastFrame +=
                    gameTime.ElapsedGameTime.Milliseconds;
            }
            if (PhysicsBody.Velocity.Length() > 6.0f)
            {
                timeSinceLastFrame +=
                    gameTime.ElapsedGameTime.Milliseconds;
            }
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                currentFrame++;
                if (recentlyAttacked > 0)
                {
                    recentlyAttacked--;
                }

                // Walking loops frames 0 to 19. Frames from 21 (attackFrameStart) upward end when
                // they reach Count - 1; with 30 models, frame 29 resets to 0.
                if (currentFrame == 20 || currentFrame >= G.raptorModels.Count - 1)
                {
                    currentFrame = 0;
                }

                timeSinceLastFrame = 0;
            }

            if (onFire)
            {
                // Burning adds 10 damage on every update, whether or not particles are emitted.
                damage += 10;
                // 20% of updates emit four fire and one smoke particle. Only within those updates
                // is there a 1-in-100 chance to go out, about 0.2% per update overall.
                if (random.Next(0, 10) < 2)
                {
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.smokeParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity + Vector3.Up);
                    if (random.Next(0, 100) < 1)  // put out the fire
                    {
                        onFire = false;
                    }
                    spreadOutTime = 2000;
                    // Negating (raptor - player) gives a unit XZ vector from the raptor toward its
                    // target's player.
                    spreadOutDirection = -new Vector2(PhysicsBody.Position.X - G.world.ships[target].playerObject.PhysicsBody.Position.X,
                                        PhysicsBody.Position.Z - G.world.ships[target].playerObject.PhysicsBody.Position.Z);
                    spreadOutDirection.Normalize();
                }
                if (damage >= startingHealth)
                {
                    KillZombie();
                }
            }
            TurnTowardsTarget(gameTime);
            MoveTowardsTarget();
            // On contact, the velocity keeps its horizontal magnitude but is redirected along the
            // flattened backwardVector in body space, with the original vertical speed put back.
            // For example, (3, -1, 4) becomes 5 units along that facing plus -1 in Y.
            if (this.CollisionCount > 0)
            {
                originalY = PhysicsBody.Velocity.Y;
                downComponent = PhysicsBody.Velocity;
                downComponent.Normalize();
                backwardVector.Y = 0;
                PhysicsBody.Velocity = (float)Math.Sqrt(PhysicsBody.Velocity.X * PhysicsBody.Velocity.X +
                    PhysicsBody.Velocity.Z * PhysicsBody.Velocity.Z)
                    * Vector3.Transform(backwardVector, PhysicsBody.Orientation);
                PhysicsBody.Velocity += Vector3.Up * originalY;
            }
            // The current frame is chosen before base.Update runs.
            model = G.raptorModels[currentFrame];

            base.Update(gameTime);
        }
        public override Matrix WorldMatrix
        {
            get
            {
                // Scale, then rotation, then translation to the offset position.
                return Matrix.CreateScale(scale)
                    * body.Orientation
                    * Matrix.CreateTranslation(body.Position + offset);
            }
        }
    }
}
