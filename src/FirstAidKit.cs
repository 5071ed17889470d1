/*
 * A pickup box whose Update checks its collisions. The first contact whose body belongs to a
 * PlayerObject sets the life of that player's ship to 10000 and refreshes its health bar. It then
 * disables the kit's body and removes the kit from both the game components and G.Beacons. The
 * static count is raised by each construction and lowered by each pickup.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using Microsoft.Xna.Framework.Input;
namespace Aoob2
{
	class FirstAidKit : UpgradeObject
	{
		/// <summary>
		/// Shared by all kits. It is lowered only in Update on pickup.
		/// </summary>
		public static int count = 0;
		public static bool enabled;

		public FirstAidKit(Game game, Model model, Vector3 sideLengths, Vector3 position)
			: base(game,model)
		{
			count++;
			enabled = true;
			body = new Body();
			// Linking the body back to this kit lets other objects find it through a skin's
			// Owner.owner.
			body.owner = this;
			collision = new CollisionSkin(body);
			// The box starts at minus half the side lengths and is 0.9 of their size, so sides
			// (2,2,2) give a corner at (-1,-1,-1) and sides of 1.8.
			collision.AddPrimitive(new Box(-0.5f * (sideLengths), Matrix.Identity, sideLengths * 0.9f), new MaterialProperties(0.8f, 0.8f, 0.7f));
			body.CollisionSkin = collision;

			Vector3 translate = SetMass(1.0f);
			body.MoveTo(position, Matrix.Identity);
			collision.ApplyLocalTransform(new Transform(-translate, Matrix.Identity));
			body.EnableBody();

			scale = sideLengths;
			this.model = model;
			modelTexture = modelTexture;

		}

		public override void Update(GameTime gameTime)
		{
			foreach (CollisionInfo info in collision.Collisions)
			{
				if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin1.Owner.owner is PlayerObject)
				{
					body.DisableBody();
					G.world.ships[((PlayerObject)info.SkinInfo.Skin1.Owner.owner).owner].life = 10000;
					G.world.ships[((PlayerObject)info.SkinInfo.Skin1.Owner.owner).owner].healthBar.Update(G.world.ships[((PlayerObject)info.SkinInfo.Skin1.Owner.owner).owner].life, G.world.ships[((PlayerObject)info.SkinInfo.Skin1.Owner.owner).owner].lives);
					G.game.Components.Remove(this);
					G.Beacons.Remove(this);
					count--;
					// The break stops the loop, so only one player gets the heal and the removed
					// kit handles no further contacts.
					break;
				}
			}

			base.Update(gameTime);
		}

		public override Matrix WorldMatrix
		{
			get
			{
				// Rotation is applied before translation; scale is not part of this matrix.
				return body.Orientation * Matrix.CreateTranslation(body.Position);
			}
		}

	}
}
