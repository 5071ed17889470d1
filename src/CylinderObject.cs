/*
 * Builds a cylinder-like rigid body from a capsule plus two square boxes and sets its inertia from
 * explicit formulas. The constructor checks the dimensions, adds the primitives, centres the skin
 * on the centre of mass, then positions the body and sets the render scale.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using JigLibX.Vehicles;
using JigLibX.Utils;
using Microsoft.Xna.Framework.Graphics.PackedVector;


namespace Aoob2
{
    public class CylinderObject : PhysicObject
    {
        public CylinderObject(Game game, float radius, float length, Vector3 position, Model model)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // Length must be at least twice the radius, since length - 2 × radius is the capsule's
            // straight part; radius 1 with length 1.5 throws.
            if ((length - radius * 2.0f) < 0.0f)
            {
                throw new ArgumentException("Radius must be at least half length");
            }

            Capsule cap = new Capsule(Vector3.Zero, Matrix.Identity, radius, length - radius * 2.0f);
            // 2r / √2 is the side of the square inscribed in a radius-r circle, about 1.414 for
            // radius 1. The second box, turned 45° about Z, makes the pair an octagon in
            // cross-section.
            float sideLength = radius * 2 / (float)Math.Sqrt(2.0);
            Vector3 pos = new Vector3(-0.5f * sideLength, -0.5f * sideLength, -(radius));

            Box flatBox = new Box((pos), Matrix.Identity, new Vector3(sideLength, sideLength, length));
            Box flatEnd = new Box(Vector3.Transform(pos, Matrix.CreateRotationZ(MathHelper.PiOver4)), Matrix.CreateRotationZ(MathHelper.PiOver4), new Vector3(sideLength, sideLength, length));

            collision.AddPrimitive(cap, new MaterialProperties(0.8f, 0.8f, 0.7f));
            collision.AddPrimitive(flatBox, new MaterialProperties(0.8f, 0.8f, 0.7f));
            collision.AddPrimitive(flatEnd, new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            float bodyMass = body.Mass;

            // With h = length - 2 × radius, Ixx = m r²/2 + m (h/2)² and Iyy = m r²/4 + m L²/12 + m
            // (h/2)². Mass 1, radius 1 and length 4 give Ixx = 1.5 and Iyy ≈ 2.58.
            float Ixx = 0.50f * bodyMass * radius * radius + bodyMass * (length - radius * 2.0f) / 2.0f * (length - radius * 2.0f) / 2.0f;

            float Iyy = .25f * bodyMass * radius * radius + 0.083333334f * bodyMass * length * length + bodyMass * (length - radius * 2.0f) / 2.0f * (length - radius * 2.0f) / 2.0f;

            float Izz = Iyy;

            body.SetBodyInertia(
                Ixx, Iyy, Izz);

            // Turning π/2 about X maps the body's local Z axis onto the world's vertical axis.
            body.MoveTo(position, Matrix.CreateRotationX(MathHelper.PiOver2));

            body.EnableBody();

            // Model scale is radius across X and Y and half the length along Z.
            scale.X = radius;
            scale.Y = radius;
            scale.Z = length * (0.5f);
        }
    }
}
