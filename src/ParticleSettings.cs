using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
	/// <summary>
	/// Tuning for one particle system. The defaults give white particles of size 100 that last one
	/// second, with no gravity and no random velocity.
	/// </summary>
	public class ParticleSettings
	{
		/// <summary>
		/// How many particles one system using these settings can hold.
		/// </summary>
		public int MaxParticles = 100;

		// Name of the texture used to render particles.
		public string TextureName;

		// Lifespan of a particle.
		public TimeSpan Duration = TimeSpan.FromSeconds(1);

		// Controls how much particles are influenced by the
		// velocity of the object which created them.
		public float EmitterVelocitySensitivity = 1;

		// Gravity applied to the particles.
		public Vector3 Gravity = Vector3.Zero;

		// Maximum sideways velocity, chosen at random.
		public float MaxHorizontalVelocity;

		// Minimum sideways velocity, chosen at random.
		public float MinHorizontalVelocity;

		// Maximum vertical velocity, chosen at random.
		public float MaxVerticalVelocity;

		// Minimum vertical velocity, chosen at random.
		public float MinVerticalVelocity;

		// Maximum velocity of particles upon death
		public float EndVelocity = 1;

		// Range of values controlling the particle color tint.
		public Color MinColor = Color.White, MaxColor = Color.White;

		// Range of values controlling how fast the particles rotate.
		public float MinRotateSpeed, MaxRotateSpeed;

		// Range of values controlling how big particles are when they are first created.
		public float MinStartSize = 100, MaxStartSize = 100;

		// Range of values controlling how big particles are when they are retired.
		public float MinEndSize = 100, MaxEndSize = 100;

		// Range of values controlling how long particles last before they age into mist.
		public float DurationRandomness;

		// Blend state configuration
		public BlendState BlendState = BlendState.NonPremultiplied;
	}
}
