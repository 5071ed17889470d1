/*
 * Supplies explosion settings to a ParticleSystem through the InitializeSettings override: up to
 * 100 gray particles per system that fly out mostly sideways, slow to a stop, spin gently and
 * swell from a fixed small size to a large cloud.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game,
                                      ContentManager content)
        : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            settings.MaxParticles = 100;


            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            // Horizontal speed of 20 to 30 against vertical speed of -20 to 20 spreads the burst
            // outward more than up or down.
            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 30;

            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 7;
            settings.MaxStartSize = 7;

            // Every particle starts at size 7 and ends between 70 and 140, so each one grows ten
            // to twenty times over its life.
            settings.MinEndSize = 70;
            settings.MaxEndSize = 140;
        }
    }
}
