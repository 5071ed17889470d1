/*
 * A vomit projectile. On creation it raises the static Count and plays a sound. Each update it
 * emits four vomit particles and damages every PlayerObject it touches whose ship is Playing. When
 * its lifetime runs out it lowers Count and removes itself.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
namespace Aoob2
{
	public class VomitObject : PhysicObject{

		/// <summary>
		/// Lowered by 16 per update, so 500 goes negative on the 32nd update (500 - 16*32 = -12).
		/// </summary>
		protected float lifeTime = 500;
		private PhysicObject vomitOrigin;
		/// <summary>
		/// Raised in the constructor and lowered only in DestroyMe.
		/// </summary>
		public static int Count;

		public VomitObject(Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position, PhysicObject vomitOrigin)
			: base(game, model)
		{
			Count++;
			this.vomitOrigin = vomitOrigin;
			body = new Body();
			body.owner = this;
			collision = new CollisionSkin(body);
			collision.AddPrimitive(new Box(-0.5f * (sideLengths), orientation, sideLengths), new MaterialProperties(0.8f, 0.8f, 0.7f));
			body.CollisionSkin = collision;
			// The body takes identity orientation; the orientation argument only rotates the box
			// primitive inside the skin.
			body.MoveTo(position, Matrix.Identity);
			body.EnableBody();

			scale = sideLengths;
			this.model = model;
			modelTexture = modelTexture;

			G.world.AudioManager.PlayFire("blah");
		}

		public override void Update(GameTime gameTime)
		{
			G.zombieVomitParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity / 2);
			G.zombieVomitParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity / 2);
			G.zombieVomitParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity / 2);
			G.zombieVomitParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity / 2);
                    
			// The loop has no break, so each matching contact in the list deals damage.
			foreach (CollisionInfo info in collision.Collisions)
			{
				if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin1.Owner.owner is PlayerObject)
				{
					if (G.world.ships[((PlayerObject)info.SkinInfo.Skin1.Owner.owner).owner].Playing)
					{
						// Damage repeats on every update the contact lasts, for example 200 per
						// contact per update when zombieStrength is 2.
						G.world.ships[((PlayerObject)info.SkinInfo.Skin1.Owner.owner).owner].Damage(100 * G.round.zombieStrength);
					}
				}
			}
                

			lifeTime -= 16;
			if (lifeTime < 0)
			{
				DestroyMe();
			}

			base.Update(gameTime);
		}

		private void DestroyMe()
		{
			Count--;
			this.PhysicsBody.DisableBody();
			G.game.Components.Remove(this);

		}

	}
}
