/*
 * Builds a bowling pin as a physics object whose collision skin joins a capsule, a small box and a
 * sphere, all with the same material values, then places and enables its body and sets its scale
 * to ten on each axis.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Aoob2;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;

namespace Aoob2
{
	public class BowlingPin : PhysicObject
	{
		public BowlingPin(Game game, Model model, Matrix orientation, Vector3 position)
			: base(game, model)
		{
			body = new Body();
			collision = new CollisionSkin(body);
			Primitive body1 = new Capsule(Vector3.Zero, Matrix.Identity, 0.1f, 1.3f);
			Primitive body2 = new Box(new Vector3(-0.1f, -0.1f, -0.1f), Matrix.Identity, Vector3.One * 0.2f);
			Primitive head = new Sphere(new Vector3(0, 0, 0.3f), 0.3f);
			collision.AddPrimitive(body1, new MaterialProperties(0.1f, 0.5f, 0.5f));
			collision.AddPrimitive(body2, new MaterialProperties(0.1f, 0.5f, 0.5f));
			collision.AddPrimitive(head, new MaterialProperties(0.1f, 0.5f, 0.5f));
			body.CollisionSkin = collision;
			// SetMass runs only after the skin is attached to the body. The vector it returns is
			// negated and applied as the skin's local transform after MoveTo, which shifts every
			// primitive by that offset.
			Vector3 translate = SetMass(0.5f);
			body.MoveTo(position, orientation);
			collision.ApplyLocalTransform(new JigLibX.Math.Transform(-translate, Matrix.Identity));
			body.EnableBody();
			this.scale = Vector3.One * 10;
		}
	}
}
