/*
 * A box collider with no model. It builds a physics body of mass 1 from the given side lengths,
 * and its Update calls only QuickUpdate instead of the base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Aoob2;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
namespace Aoob2
{
	public class InvisibleBoxObject : PhysicObject
	{
		public bool createRubble = true;
		public InvisibleBoxObject(Game game, Vector3 sideLengths, Matrix orientation, Vector3 position)
			: base(game, null)
		{
			body = new Body();
			body.owner = this;
			collision = new CollisionSkin(body);
			// The collision box is 0.9 of sideLengths on each side, while scale keeps the full
			// side lengths.
			collision.AddPrimitive(new Box(-0.5f * (sideLengths), orientation, sideLengths*0.9f), new MaterialProperties(0.8f, 0.8f, 0.7f));
			body.CollisionSkin = collision;

			Vector3 translate = SetMass(1.0f);
			body.MoveTo(position, Matrix.Identity);
			collision.ApplyLocalTransform(new Transform(-translate, Matrix.Identity));
			body.EnableBody();
                        
			scale = sideLengths;
		}

		public override void Update(GameTime gameTime)
		{
			QuickUpdate(gameTime);

                

		}

	}
}
