/*
 * A physics-driven box whose collision skin is a single box primitive, drawn by scaling its model
 * to the given side lengths and moving it with its rigid body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Math;

namespace Aoob2 {
	public class SolidObject : PhysicObject {
		public SolidObject (Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
			: base (game, model) {
			body = new Body ();
			body.owner = this;
			collision = new CollisionSkin (body);
			// The box starts at -0.5 × the sides so it is centred on the body; at 0.9 × the sides
			// it is slightly smaller than the drawn model.
			collision.AddPrimitive (new Box (-0.5f * sideLengths, orientation, 0.9f * sideLengths), new MaterialProperties (0.8f, 0.8f, 0.7f));
			body.CollisionSkin = collision;
			// SetMass returns the centre of mass, and the skin is shifted by its negative so that
			// the body's origin sits at that point.
			Vector3 com = SetMass (1.0f);
			body.MoveTo (position, Matrix.Identity);
			collision.ApplyLocalTransform (new Transform (-com, Matrix.Identity));
			body.EnableBody ();
			scale = sideLengths;
			this.model = model;
			this.modelTexture = modelTexture;
		}

		public override Matrix WorldMatrix {
			get {
				// Scale first, then orientation, then translation: a unit-sized model is stretched
				// to the box size, rotated and placed at the body's position.
				return Matrix.CreateScale (scale) * body.Orientation * Matrix.CreateTranslation (body.Position);
			}
		}
	}
}
