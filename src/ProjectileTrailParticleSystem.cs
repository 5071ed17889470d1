/*
 * Overrides InitializeSettings so that the base ParticleSystem is set up with constants for slow,
 * growing smoke puffs.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Aoob2
{
    /// <summary>
    /// This class implements a smoke particle effect which trails along behind
    /// a moving projectile.
    /// </summary>
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        /// <summary>
        /// Set up the constants that describe this particle system.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // At most 1000 particles exist at one time.
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;

            settings.EmitterVelocitySensitivity = 0.1f;

            // Horizontal speed of 0 to 1 and vertical speed of -1 to +1 let the puffs drift only
            // slowly around the trail.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = +1;

            // The colour ranges from an opaque bluish grey to a white at half alpha (128 of 255).
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Each puff grows from a start size of 1 to 3 up to an end size of 4 to 11.
            settings.MinStartSize = 1;
            settings.MaxStartSize = 3;

            settings.MinEndSize = 4;
            settings.MaxEndSize = 11;
        }
    }
}
