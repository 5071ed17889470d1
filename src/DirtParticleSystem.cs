/*
 * Configures a particle system for dirt: short-lived puffs that spread sideways, barely rise, fall
 * under gravity and grow as they fade. Only the settings are overridden, so emitting and drawing
 * come from ParticleSystem.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
    /// <summary>
    /// A custom particle system subclass which implements dirt
    /// behavior.
    /// </summary>
    class DirtParticleSystem : ParticleSystem
    {
        public DirtParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "dirt";

            // Caps how many dirt particles can be alive at once.
            settings.MaxParticles = 2400;

            settings.Duration = TimeSpan.FromSeconds(0.5);
            // A randomness of 1 lets each particle's lifetime vary around the half-second base.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0f;
            settings.MaxHorizontalVelocity = 2f;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0.2f;

            // Downward gravity pulls the slightly lifted puffs back toward the ground.
            settings.Gravity = new Vector3(0, -4.5f, 0);

            // Each particle takes a colour between dark grey and white.
            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.White;

            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 0.5f;

            // Particles start at 0.5 and grow to between 2.5 and 5 by the end of their lifetime.
            settings.MinEndSize = 2.5f;
            settings.MaxEndSize = 5;
        }
    }
}
