using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Aoob2
{
    /// <summary>
    /// This class implements a short burst of blood particles that
    /// fly up and fall back under gravity.
    /// </summary>
    class BloodExplosionParticleSystem : ParticleSystem
    {
        public BloodExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        /// <summary>
        /// Set up the constants that describe this particle system.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "bloodExplosion";

            // A downward pull of 5 brings the launched particles back down.
            settings.Gravity = new Vector3(0, -5, 0);

            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(.5);

            settings.DurationRandomness = 1f;

            settings.MinHorizontalVelocity = 1;
            settings.MaxHorizontalVelocity = 5;

            // A minimum vertical speed of 0 means particles only launch upward, at up to 20.
            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 20;

            // Velocity falls to zero over each particle's life.
            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Every particle starts at size 1 and grows to between 3 and 10.
            settings.MinStartSize = 1;
            settings.MaxStartSize = 1;

            settings.MinEndSize = 3;
            settings.MaxEndSize = 10;
        }
    }
}
