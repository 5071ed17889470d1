/*
 * A physics object with one sphere collision primitive of the given radius and a mass of 10, whose
 * model is scaled uniformly by that radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Math;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Collision;

namespace Aoob2
{
    public class SphereObject : PhysicObject
    {
        public SphereObject(Game game, Model model, float radius, Matrix orientation, Vector3 position)
            : base(game, model)
        {
            this.body = new Body();
            this.collision = new CollisionSkin(body);

            // Vector3.Zero * 5f is still the origin, so the sphere is centered on the body.
            this.collision.AddPrimitive(new Sphere(Vector3.Zero * 5f, radius), new MaterialProperties(0.5f, 0.7f, 0.6f));

            body.CollisionSkin = this.collision;

            Vector3 com = SetMass(10f);

            // The body moves by the centre-of-mass offset from SetMass, and the skin shifts back
            // by the same amount, so the sphere stays at the requested position.
            body.MoveTo(position + com, orientation);
            this.collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));
            body.EnableBody();

            this.scale = Vector3.One * radius;
        }
    }
}
