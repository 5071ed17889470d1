/*
 * A plasma bolt that damages the first ZombieObject it touches and adds to its owner ship's score.
 * It then chains: ContinueChain searches the game components for a zombie between 1 and 10 units
 * away and launches a new bolt toward it. Each bolt emits plasma particles every update.
 * DestroyPlasma emits a burst of twenty more, disables the body and removes the component; this
 * also happens when the lifetime runs out.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Aoob2;
using Microsoft.Xna.Framework.Audio;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
namespace Aoob2
{
	public class LaserObject : PhysicObject
	{
		/// <summary>
		/// Lowered by 16 per update, so 2000 goes negative on the 126th update.
		/// </summary>
		protected float lifeTime = 2000;
		public int owner;
		/// <summary>
		/// Score uses integer division by 200: 450 adds 2, and anything under 200 adds 0.
		/// </summary>
		public int damageAmount;
		/// <summary>
		/// The remaining chain hops. Each spawned bolt receives the decremented value.
		/// </summary>
		int links;

		public LaserObject(int links, int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position, int damageAmount)
			: base(game, model)
		{
			this.owner = owner;
			this.links = links;
			body = new Body();
			body.owner = this;
			this.damageAmount = damageAmount;
			collision = new CollisionSkin(body);
			collision.AddPrimitive(new Box(-0.5f * (sideLengths), orientation, sideLengths), new MaterialProperties(0.8f, 0.8f, 0.7f));
			body.CollisionSkin = collision;
			Vector3 translate = SetMass(1.0f);
			body.MoveTo(position, orientation);
			collision.ApplyLocalTransform(new Transform(-translate, Matrix.Identity));
			body.EnableBody();
			scale = sideLengths;
			this.model = model;
			modelTexture = modelTexture;
		}

		public override void Update(GameTime gameTime)
		{
			G.plasmaParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity / 2);
			foreach (CollisionInfo info in collision.Collisions)
			{
				if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin1.Owner.owner is ZombieObject)
				{
					G.world.ships[owner].PlayerScore += damageAmount/200;
					((ZombieObject)info.SkinInfo.Skin1.Owner.owner).DamageZombie(damageAmount, false);
					DestroyPlasma();
					ContinueChain();
					for (int i = 0; i < 10; i++)
					{
						G.plasmaParticles.AddParticle(PhysicsBody.Position, PhysicsBody.Velocity / 2);
					}
					break;
				}
			}

			lifeTime -= 16;
			if (lifeTime < 0)
			{
				DestroyPlasma();
			}

			base.Update(gameTime);
		}

		public void DestroyPlasma()
		{

			for (int i = 0; i < 5; i++)
			{
				G.plasmaParticles.AddParticle(PhysicsBody.Position, Vector3.Zero);
				G.plasmaParticles.AddParticle(PhysicsBody.Position, Vector3.Zero);
				G.plasmaParticles.AddParticle(PhysicsBody.Position, Vector3.Zero);
				G.plasmaParticles.AddParticle(PhysicsBody.Position, Vector3.Zero);
			}
			PhysicsBody.DisableBody();
			G.game.Components.Remove(this);
		}

		public void ContinueChain()
		{
			// Post-decrement compares the old value. A bolt with links 0 still chains and hands -1
			// to its child; that child then fails the check and only destroys itself.
			if (links-- < 0)
			{
				DestroyPlasma(); return;
			}
			Vector3 newHeading = Vector3.Zero;
			List<LaserObject> lbs = new List<LaserObject>();
			foreach (GameComponent gc in G.game.Components)
			{
				if (gc is ZombieObject)
				{
					Vector3 distance = PhysicsBody.Position - ((ZombieObject)gc).PhysicsBody.Position;
					if (distance.Length() < 10)
					{
						// Requiring more than 1 unit skips a zombie at the bolt's own position,
						// such as one it is touching.
						if ((PhysicsBody.Position - ((ZombieObject)gc).PhysicsBody.Position).Length() > 1)
						{
							newHeading = ((ZombieObject)gc).PhysicsBody.Position - PhysicsBody.Position;
							newHeading.Normalize();
							// The new bolt starts one unit along the heading, with side 0.5, and
							// its orientation is tilted by the owner ship's pitch.
							LaserObject pb = new LaserObject(links, owner, G.game, G.smallLaserBeamModel, new Vector3(0.5f, 0.5f, 0.5f), Matrix.CreateRotationX(G.world.ships[owner].pitch) * PhysicsBody.Orientation, PhysicsBody.Position + newHeading, damageAmount);
							// Speed 25, no gravity and a mass of 0.001, so it flies straight
							// toward the target.
							pb.PhysicsBody.Velocity = newHeading * 25.0f;
							pb.PhysicsBody.ApplyGravity = false;
							pb.PhysicsBody.Mass = 0.001f;
							lbs.Add(pb);
							// Only the first qualifying zombie in component order gets a chained
							// bolt.
							break;
						}
					}
				}
			}
			// New bolts are collected first and added after the loop, because adding to
			// G.game.Components while enumerating it would invalidate the enumerator.
			foreach (LaserObject pb in lbs)
			{
				G.game.Components.Add(pb);
			}
			DestroyPlasma();
		}
                
	}
}
