/*
 * A physics box that kills every zombie it touches and credits a ship with 50 points for each
 * zombie contact. It removes itself after a few updates. The owner index selects which ship in
 * G.world.ships receives the score.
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
    public class SplashObject : PhysicObject 
    {
        public int owner;
        int iteration = 0; 
        public int damageAmount=10000;

        public SplashObject(int owner, Game game, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position)
            : base (game, model)
        {
            this.owner = owner;
            body = new Body();
            // Linking the body back to this object lets collision code reach it through
            // Owner.owner, the same path Update follows to find zombies.
            body.owner = this;
            collision = new CollisionSkin(body);

            // The collision box is 90% of the drawn size and centred on the body origin.
            collision.AddPrimitive(new Box(-0.5f * sideLengths, orientation,0.9f* sideLengths),
                new MaterialProperties(0.8f, 0.8f, 0.7f));
            body.CollisionSkin = collision;
            Vector3 com = SetMass(1.0f);
            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();
            scale = sideLengths;
            this.model = model;
            modelTexture = modelTexture;
          
        }

        public override void Update(GameTime gameTime)
        {
            foreach (CollisionInfo c in collision.Collisions)
            {
                // Each check guards the next dereference: a contact may lack a second skin, a skin
                // may lack a body, and only bodies owned by a ZombieObject count.
                if (c.SkinInfo.Skin1 != null)
                    if (c.SkinInfo.Skin1.Owner != null)
                        if (c.SkinInfo.Skin1.Owner.owner is ZombieObject)
                        {
                           // Every contact reported with a zombie adds 50 points and calls
                           // KillZombie.
                           G.world.ships[owner].PlayerScore += 50;
                          ((ZombieObject)c.SkinInfo.Skin1.Owner.owner).KillZombie();
                        }

            }

            // iteration is 0 on the first update, so the test first passes on the seventh. That
            // update disables the body and removes the object from Components.
            if (iteration++ > 5){
                DestroyBullet();
            }
            
          

            base.Update(gameTime);
        }

        public void DestroyBullet()
        {
            PhysicsBody.DisableBody();
            G.game.Components.Remove(this);
        }

    }
}
