/*
 * A flame projectile. Each update it emits a fire particle and burns any ZombieObject it touches
 * that is not already on fire, adding 50 points to the ship at index owner. It removes itself on a
 * zombie contact or once its lifetime drops below zero.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Aoob2;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
namespace Aoob2
{
	public class FlameObject : PhysicObject{

		/// <summary>
		/// Lowered by a fixed 16 per Update, whatever time has passed, so 1000 goes negative on the
		/// 63rd update (1000 - 16*63 = -8).
		/// </summary>
		protected float lifeTime = 1000;
		public int owner;
		public FlameObject(int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
			: base(game, model)
		{
			this.owner = owner;
			body = new Body();
			collision = new CollisionSkin(body);
			collision.AddPrimitive(new Box(-0.5f * (sideLengths), orientation, sideLengths), new MaterialProperties(0.8f, 0.8f, 0.7f));
			body.CollisionSkin = collision;
			// The body is placed with identity orientation; the orientation argument only rotates
			// the box primitive inside the skin.
			body.MoveTo(position, Matrix.Identity);
			body.EnableBody();
                        
			scale = sideLengths;
			this.model = model;
			modelTexture = modelTexture;
		}

		public override void Update(GameTime gameTime)
		{
			G.fireParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity);
                    
			if (PhysicsSkin.Collisions.Count > 0)
			{
				foreach (CollisionInfo info in collision.Collisions)
				{
					if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin1.Owner.owner is ZombieObject)
					{
						if (!((ZombieObject)info.SkinInfo.Skin1.Owner.owner).onFire)
						{
							G.world.ships[owner].PlayerScore += 50;
							((ZombieObject)info.SkinInfo.Skin1.Owner.owner).BurnZombie();
						}
						DestroyFlame();
					}
				}
			}
                    
			// Gravity is switched on once velocity changes by more than 0.1 between steps, for
			// example after a bounce. Nothing here switches it off again.
			if ((PhysicsBody.OldVelocity - PhysicsBody.Velocity).Length() > 0.1f)
			{
				PhysicsBody.ApplyGravity = true;
			}
                    
			lifeTime -= 16;
			if (lifeTime < 0)
			{
				DestroyFlame();
			}

			base.Update(gameTime);
		}

		private void DestroyFlame()
		{
			// The body is disabled first so the physics step stops moving it, then the component
			// is removed so Update stops running.
			PhysicsBody.DisableBody();
			G.game.Components.Remove(this);
		}

	}
}
