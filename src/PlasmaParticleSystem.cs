/*
 * Configures a particle system drawn with the "plasma" texture: up to 600 particles that each last
 * one second, rise at 1 to 2 and spread sideways at up to 1.5.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{
    class PlasmaParticleSystem : ParticleSystem
    {
        public PlasmaParticleSystem(Game game,
                                  ContentManager content)
            : base(game, content)
        {
        }


        /// <summary>
        /// Set the properties of the plasma particle system.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "plasma";
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 1.5f;

            settings.MinVerticalVelocity = 1;
            settings.MaxVerticalVelocity = 2;

            // Gravity pulls toward negative X as well as down, so the particles drift to one side.
            settings.Gravity = new Vector3(-2, -1.5f, 0);

            settings.EndVelocity = 0.75f;

            // The spin rate is picked between -20 and 20, so particles may turn either way.
            settings.MinRotateSpeed = -20;
            settings.MaxRotateSpeed = 20;

            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 1.0f;

            // The end size range of 0.5 to 3.0 starts at the same 0.5 floor as the start size, so
            // no particle ends smaller than 0.5.
            settings.MinEndSize = 0.5f;
            settings.MaxEndSize = 3.0f;
        }
    }
}
