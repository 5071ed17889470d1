/*
 * A much larger, tougher zombie variant that animates by swapping models from G.rexModels, walking
 * on frames 0 to 23 and attacking from frame 25 on. Update advances the frame timer, burns, turns
 * and pushes toward the target, then steers its horizontal motion along the body's facing before
 * the base update. The base update is where a player contact sets the attack frame and
 * playerInMouth. Reaching the last model ends the attack and releases the held player; KillZombie
 * does the same and keeps the static count in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Vehicles;
using JigLibX.Math;

namespace Aoob2
{
    class RexObject : ZombieObject
    {
        private Vector3 offset = new Vector3(0.0f, -0.5f, 0.0f);
        public PlayerObject playerInMouth;
        private Vector3 rexScale;
        public static int count = 0;

        /// <summary>
        /// The collision box keeps X but triples Y and Z, while rexScale triples all three sides
        /// for drawing.
        /// </summary>
        public RexObject(int target, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(target, game, model, new Vector3(sideLengths.X, 3.0f * sideLengths.Y, 3.0f * sideLengths.Z), orientation, position)
        {
            rexScale = 3.0f * sideLengths;
            attackFrameStart = 25;
            modelTexture = G.rexTextures[random.Next(0, G.rexTextures.Count)];
            millisecondsPerFrame = 500.0f;
            startingHealth = 100000;
            count++;
        }

        public override Matrix WorldMatrix
        {
            get
            {
                // The model is scaled, pushed two units along Forward in its own space, rotated
                // with the body, then placed half a unit below the body position.
                return Matrix.CreateScale(rexScale) * Matrix.CreateTranslation(2.0f * Vector3.Forward)
                    * body.Orientation * Matrix.CreateTranslation(body.Position+offset);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // The timer grows with both time and speed. At 16 ms per update and a speed of 4, it
            // adds 16 + 100 = 116, so with 500 ms per frame the model advances about every fifth
            // update.
            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds + PhysicsBody.Velocity.Length() * 25.0f;
            if (currentFrame > 25)
                timeSinceLastFrame += 100.0f;

            if(timeSinceLastFrame > millisecondsPerFrame)
            {
                currentFrame++;
                // recentlyAttacked counts frame advances rather than updates, and the body is held
                // still until it reaches zero.
                if (recentlyAttacked > 0)
                {
                    recentlyAttacked--;
                    PhysicsBody.Velocity = Vector3.Zero;
                }

                // Frame 24 wraps to 0, keeping the walk looping on 0 to 23 until an attack jumps
                // to frame 25.
                if (currentFrame == 24)
                    currentFrame = 0;
                if (currentFrame >= G.rexModels.Count)
                {
                    currentFrame = 0;
                    playerInMouth.GetOutOfMouth();
                    playerInMouth = null;
                }
                timeSinceLastFrame = 0.0f;
            }

            if (onFire)
            {
                // Burning adds 10 damage per update. Particles appear on 2 of 10 draws, and only
                // within those does a 1 in 100 draw put the fire out.
                damage += 10;
                if (random.Next(0, 10) < 2)
                {
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.fireParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                    G.smokeParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity + Vector3.Up);
                    if (random.Next(0, 100) < 1)
                        onFire = false;
                }
                if (damage >= startingHealth)
                {
                    KillZombie();
                }
            }

            TurnTowardsTarget(gameTime);
            MoveTowardsTarget();

            //attributes
            float yComponent;
            if (CollisionCount > 0)
            {
                yComponent = PhysicsBody.Velocity.Y;
                downComponent = PhysicsBody.Velocity;
                downComponent.Normalize();
                backwardVector.Y = 0;
                // Horizontal speed is kept but turned to the body's facing: a velocity of (3, 2,
                // 4) has horizontal size 5 and becomes 5 along the transformed backward vector
                // plus 2 upward.
                PhysicsBody.Velocity = (float)Math.Sqrt(PhysicsBody.Velocity.X * PhysicsBody.Velocity.X +
                    PhysicsBody.Velocity.Z * PhysicsBody.Velocity.Z) * Vector3.Transform(
                    backwardVector, PhysicsBody.Orientation);
                PhysicsBody.Velocity += Vector3.Up * yComponent;
            }
            this.model = G.rexModels[currentFrame];

            base.Update(gameTime);
        }

        protected override void TurnTowardsTarget(GameTime gameTime)
        {
            if (!G.world.ships[target].Playing)
                target = random.Next(0, 4);

            Vector2 forward = new Vector2((float)Math.Sin(rotation), -(float)Math.Cos(rotation));
            Vector2 right = new Vector2(-forward.Y, forward.X);

            if (spreadOutTime >= 0)
                spreadOutTime -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (spreadOutTime <= 1200)
            {
                if (G.dinosAttackPlayers || PersonObject.count <= 0)
                {
                    wantedForward = new Vector2(this.PhysicsBody.Position.X - G.world.ships[target].playerObject.PhysicsBody.Position.X,
                        this.PhysicsBody.Position.Z - G.world.ships[target].playerObject.PhysicsBody.Position.Z);
                }
                else
                {
                    wantedForward = new Vector2(PhysicsBody.Position.X + 103.0f,
                        this.PhysicsBody.Position.Z + 102.0f);
                }
                wantedForward.Normalize();
            }
            else
            {
                wantedForward = spreadOutDirection;
            }
            float angleDifference = (float)Math.Acos(Vector2.Dot(wantedForward, forward));
            float directionToSign = Vector2.Dot(wantedForward, right) > 0 ? 1.0f : -1.0f;
            // Unlike the base version, turns under 0.05 rad are skipped and every turn uses the
            // quarter-rate step; for example, 16 ms at strength 0 gives 16 × 0.006 × 0.25 = 0.024
            // rad.
            if (angleDifference > 0.05f)
            {
                rotation += 0.25f * directionToSign * Math.Min(angleDifference,
                    gameTime.ElapsedGameTime.Milliseconds * rotationRadiansPerSecond * (10 + G.round.zombieStrength) / 10.0f);
            }
            PhysicsBody.Orientation = Matrix.CreateRotationY(-rotation);
        }

        public override void KillZombie()
        {
            // Each call adds 10000 damage and kills only when the total then exceeds
            // startingHealth, so a bomb on an unhurt rex just costs it 10000 of its 100000.
            damage += 10000;
            if (damage > startingHealth)
            {
                if (playerInMouth != null)
                {
                    playerInMouth.GetOutOfMouth();
                    playerInMouth = null;
                }
                foreach (TurretObject turret in G.activeTurrets)
                {
                    if (turret.target == this)
                    {
                        turret.target = null;
                    }
                }

                // The Contains check stops the counters from dropping twice if the rex is killed
                // again after removal.
                if (G.game.Components.Contains(this))
                {
                    PhysicsBody.DisableBody();
                    G.game.Components.Remove(this);
                    G.zombieCount--;
                    count--;
                }
            }
        }
    }
}
