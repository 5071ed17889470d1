/*
 * Builds a physics-backed box whose JigLibX body and collision skin follow the given side lengths.
 * The rendered model is scaled by those side lengths, while the collision box is made slightly
 * smaller.
 */
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    public class BoxObject : PhysicObject
    {
        public BoxObject(Game game, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position)
            : base(game, model)
        {
            // Create a Body
            body = new Body();
            body.owner = this;

            // Give the Body a collision skin
            collision = new CollisionSkin(body);
            // The box is centred on the body by starting at minus half the side lengths; it uses
            // 90% of each side, so a 10-unit cube collides as a 9-unit cube.
            collision.AddPrimitive(new Box(-0.5f * sideLengths,
                orientation, 0.9f * sideLengths),
                new MaterialProperties(0.8f, 0.8f, 0.7f));
                                                           

            body.CollisionSkin = collision;

            // SetMass returns the centre of mass, which the skin is shifted against below so the
            // body rotates about that point.
            Vector3 com = SetMass(1.0f);

            // Set the Body's location.
            body.MoveTo(position, Matrix.Identity);
            // Offsetting the skin by the negated centre of mass lines the collision shape up with
            // the body's pivot.
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            // Don't forget to tell the Body to update its 
            // collision information.
            body.EnableBody();

            scale = sideLengths;

            this.model = model;
            this.modelTexture = modelTexture;
        }

        public override Matrix WorldMatrix
        {
            // Scale comes first so the model is stretched in its own axes, then rotated and moved
            // with the physics body.
            get { return Matrix.CreateScale(scale) * body.Orientation * 
                Matrix.CreateTranslation(body.Position); }
        }
    }
}
