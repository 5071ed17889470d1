/*
 * Supplies smoke-plume settings to a ParticleSystem through the InitializeSettings override: up to
 * 600 small puffs that rise slowly, bend under a sideways gravity, spin a little and grow as they
 * age, drawn with non-premultiplied blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Aoob2
{
    class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(Game game,
                                      ContentManager content)
        : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // A higher cap than the explosion system's 100, for a continuously emitted plume.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1.5f;

            settings.MinVerticalVelocity = 1;
            settings.MaxVerticalVelocity = 2;

            // The negative X component bends the plume toward -X, and the negative Y component
            // gradually slows the rise.
            settings.Gravity = new Vector3(-2f, -1.5f, 0);

            settings.EndVelocity = .75f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = .5f;
            settings.MaxStartSize = 1;

            // End sizes of 5 to 10 against start sizes of 0.5 to 1 make each puff grow about
            // tenfold.
            settings.MinEndSize = 5;
            settings.MaxEndSize = 10;

            // NonPremultiplied treats the smoke texture's colors as straight alpha.
            settings.BlendState = BlendState.NonPremultiplied;
        }
    }
}
