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

namespace Aoob2
{
    /// <summary>
    /// This class holds all of the info for a basic physics object.
    /// A TestObject is a sample object that you can construct for testing
    /// purposes (like how long it takes to fall, testing bounce, etc.)
    /// This class also holds a predefined model and texture for you to  use
    /// when you create test objects.
    /// </summary>
    public class TestObject : PhysicObject
    {
        /// <summary>
        /// Table-shaped body: a 6x1x1 top and two 1x4x1 legs, dropped from 10 units up.
        /// </summary>
        public TestObject(Game game, Model model)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // Box positions are corner offsets, not centres.
            Box top = new Box(new Vector3(-3f, 0, -.5f), Matrix.Identity, new Vector3(6f, 1f, 1f));
            Box leftLeg = new Box(new Vector3(-3f, -3f, -.5f), Matrix.Identity, new Vector3(1f, 4, 1f));
            Box rightLeg = new Box(new Vector3(2f, -3f, -.5f), Matrix.Identity, new Vector3(1f, 4, 1f));

            collision.AddPrimitive(top, new MaterialProperties(0.2f, 0.7f, 0.6f));
            collision.AddPrimitive(leftLeg, new MaterialProperties(0.2f, 0.7f, 0.6f));
            collision.AddPrimitive(rightLeg, new MaterialProperties(0.2f, 0.7f, 0.6f));

            body.CollisionSkin = collision;

            SetMass(1.0f);
            body.MoveTo(Vector3.Up * 10, Matrix.Identity);

            body.EnableBody();
        }
    }
}
