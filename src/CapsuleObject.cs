/*
 * Builds a physics object whose collision skin is a single capsule primitive with the bouncy
 * material, gives the body a mass of 10, places it at the given position and scales the rendered
 * model to the capsule's size.
 */
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Aoob2
{
    /// <summary>
    /// A physic object with a capsule shaped collision skin.
    /// </summary>
    public class CapsuleObject : PhysicObject
    {
        public CapsuleObject(Game game, Model model, float radius, float length, Matrix orientation, Vector3 position)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);
            collision.AddPrimitive(
                new Capsule(Vector3.Transform(new Vector3(-0.5f, 0, 0), orientation), orientation, radius, length),
                (int)MaterialTable.MaterialID.BouncyNormal);

            body.CollisionSkin = collision;

            // The vector SetMass returns offsets the body's placement, and the skin is shifted
            // back by the same amount so the capsule keeps its place relative to position.
            Vector3 com = SetMass(10.0f);

            body.MoveTo(position + com, Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();

            // The render scale is radius on X and Y and half the length on Z.
            scale = new Vector3(radius, radius, length / 2);
        }
    }
}
