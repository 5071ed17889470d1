/*
 * Configures a particle system drawn with the "Structure" texture: up to 100 particles, each
 * lasting one second, thrown sideways at 1 to 5 and upward at 0 to 20 under strong downward
 * gravity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{
    class StructureParticleSystem : ParticleSystem
    {
        public StructureParticleSystem(Game game,
                                  ContentManager content)
            : base(game, content)
        {
        }


        /// <summary>
        /// Set the properties of the structure particle system.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Structure";

            // A gravity of -50 on Y is large compared with the upward speeds of at most 20.
            settings.Gravity = new Vector3(0, -50, 0);

            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 1;
            
            settings.MinHorizontalVelocity = 1;
            settings.MaxHorizontalVelocity = 5;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 20;

            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 1;
            // Min and max start size are both 1, so every particle starts at size 1 and only the
            // end size varies, from 3 to 10.
            settings.MaxStartSize = 1;

            settings.MinEndSize = 3;
            settings.MaxEndSize = 10;
        }
    }
}
