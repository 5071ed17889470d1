/*
 * Sets up the fire particle effect. It allows up to 2400 faint white particles that live about two
 * seconds. It adds no random starting velocity, so particles move only with the velocity given to
 * AddParticle and the upward gravity. Each flame grows from 2 to 4 units at birth to between 2 and
 * 20 by the end.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";

            settings.MaxParticles = 2400;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            // Zero ranges mean each particle keeps exactly the velocity it was added with.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(0, 1.5f, 0);

            // Alpha of 10 to 40 out of 255 keeps single particles mostly see-through, so
            // overlapping ones build up the flame.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);

            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;

            // End sizes can reach five times the largest start size, so flames spread out as they
            // rise.
            settings.MinEndSize = 2;
            settings.MaxEndSize = 20;
        }
    }
}
