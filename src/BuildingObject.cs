/*
 * Builds a box-shaped physics body for a building and queues its model for drawing each frame. The
 * constructor gives the body one box skin and shifts that skin so it sits on the centre of mass.
 * WorldMatrix scales the model to the side lengths and lowers it by half its height. Update adds a
 * PositionedModel to the shared G.positionedModels list before calling QuickUpdate.
 */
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
    public class BuildingObject : PhysicObject
    {
        public bool createRubble = true;

        public BuildingObject(Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position) 
            : base(game, model)
        {
            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            // The box starts at -0.5 × sideLengths but is only 0.9 × sideLengths long, so before
            // the centre-of-mass shift it spans -0.5 to 0.4 of each side.
            collision.AddPrimitive(new Box(-0.5f * sideLengths, orientation, 0.9f * sideLengths), 
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            body.EnableBody();
            
            this.scale = sideLengths;
        }
        public override Matrix WorldMatrix
        {
            get
            {
                // Lowering by scale.Y / 2 puts the model's origin half the height below the body
                // centre; with a height of 20 it is drawn 10 units lower.
                Matrix worldMatrix = Matrix.CreateScale(scale) * body.Orientation *
                                    Matrix.CreateTranslation(body.Position - new Vector3(0f, scale.Y/2.0f,0f));

                return worldMatrix;
            }
        }
        public override void Update(GameTime gameTime)
        {

            if (model != null)
            {
                pm = new G.PositionedModel(model, WorldMatrix, modelTexture);
                G.positionedModels.Add(pm);
            }

            QuickUpdate(gameTime);
        }
    }
}
