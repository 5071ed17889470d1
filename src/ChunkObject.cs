/*
 * A short-lived physics box. It builds a JigLibX body whose box collision matches the given side
 * lengths and counts its lifetime down each update. Once that runs out, it disables its body and
 * removes itself from the game components.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;  

using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;

namespace Aoob2
{
    public class ChunkObject : PhysicObject 
    {
        private float lifeTime = 1000;

        public ChunkObject(Game game, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position)
            : base (game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // The -0.5 offset centres the box on the body origin.
            collision.AddPrimitive(new Box(-0.5f * sideLengths, orientation, sideLengths),
                new MaterialProperties(0.8f, 0.8f, 0.7f));
            body.CollisionSkin = collision;
            Vector3 com = SetMass(1.0f);
            body.MoveTo(position, Matrix.Identity);
            // Shifting the skin by -com moves the centre of mass reported by SetMass onto the body
            // origin.
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();
            // Storing sideLengths as scale lets WorldMatrix stretch the model to the same extents
            // as the collision box.
            scale = sideLengths;
            this.model = model;
            modelTexture = modelTexture;
          
        }

        public override void Update(GameTime gameTime)
        {
            // lifeTime starts at 1000, and the chunk is only removed once it drops below -500.
            // That is about 1500 ms of game time, roughly 94 updates at 16 ms each.
            lifeTime -= gameTime.ElapsedGameTime.Milliseconds;
            if (lifeTime<-500)
            PhysicsBody.SetInactive();

            if (lifeTime < -500) {
                PhysicsBody.DisableBody();
                G.game.Components.Remove(this);
            }
           
            base.Update(gameTime);
        }


        public override Matrix WorldMatrix
        {
            get
            {
                // Scale is applied first, then the body's rotation, then translation to its
                // position, because XNA composes row-vector matrices left to right.
                Matrix scaling = Matrix.CreateScale(scale);
                Matrix position = Matrix.CreateTranslation(body.Position);
                return scaling * body.Orientation * position;

            }
        }
       
    }
}
