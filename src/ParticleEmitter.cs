/*
 * Emits particles into a ParticleSystem at a fixed rate along the path an object moved since the
 * last update. Leftover fractions of time carry from one frame to the next, so the rate holds at
 * any frame rate. Update must be called each frame with the object's new position.
 */
using System;
using Microsoft.Xna.Framework;

namespace Aoob2
{
    public class ParticleEmitter
    {
        private ParticleSystem particleSystem;

        private float timeBetweenParticles;

        private Vector3 previousPosition;

        private float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem,
                               float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // For example, 30 particles per second gives about 0.0333 seconds between particles.
            this.timeBetweenParticles = 1 / particlesPerSecond;
            this.previousPosition = initialPosition;
        }

        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
            {
                throw new ArgumentNullException("gameTime");
            }

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (elapsedTime > 0)
            {
                // Per-second velocity over this frame, given to every particle emitted in it.
                Vector3 direction = (newPosition - previousPosition) / elapsedTime;

                float timeToSpend = this.timeLeftOver
                    + elapsedTime;
                // Starts negative by the carried time, so the first particle lands where the
                // previous interval left off.
                float currentTime =
                    -this.timeLeftOver;

                // Trace at 30 per second, no leftover and 0.05 s elapsed: one particle at mu
                // 0.667, and 0.0167 s carries over.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // compute the interpolated position.
                    float mu = currentTime / elapsedTime;
                    Vector3 Position = Vector3.Lerp(
                        this.previousPosition, newPosition, mu);

                    particleSystem.AddParticle(Position, direction);
                }

                timeLeftOver = timeToSpend;
            }
            // Runs even when elapsed time is zero, in which case nothing is emitted that frame.
            previousPosition = newPosition;
        }
    }
}
