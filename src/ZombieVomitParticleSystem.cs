/*
 * Sets up the zombie vomit particle effect. It allows up to 2400 particles that live about half a
 * second, with slight random drift and a gentle downward pull. Alpha runs from 100 to 255, and
 * particles grow from 0.1–0.25 to 0.25–1 in size. Compared with fire, they are smaller, more solid
 * and sink instead of rising.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{
    class ZombieVomitParticleSystem : ParticleSystem
    {
        public ZombieVomitParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "zombieVomit";

            settings.MaxParticles = 2400;

            settings.Duration = TimeSpan.FromSeconds(0.5f);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = .1f;

            // Vertical starts can be slightly up or down, scattering the splash a little.
            settings.MinVerticalVelocity = -.1f;
            settings.MaxVerticalVelocity = .1f;

            // A negative Y gravity pulls the particles down as they fade.
            settings.Gravity = new Vector3(0, -.5f, 0);

            settings.MinColor = new Color(255, 255, 255, 100);
            settings.MaxColor = new Color(255, 255, 255, 255);

            settings.MinStartSize = .1f;
            settings.MaxStartSize = .25f;

            settings.MinEndSize = .25f;
            settings.MaxEndSize = 1f;
        }
    }
}
