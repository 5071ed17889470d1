/*
 * Builds a flame turret with its own physics box, adds itself to G.activeTurrets, and shoots
 * FlameObject projectiles at its target. Shoot is the entry point on each call: it counts down a
 * delay and, once the aim error is small enough, calls FireTurret and then clears target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Physics;

namespace Aoob2
{
    public class FlameTurretObject : TurretObject
    {
        public FlameTurretObject(int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(owner, game, model, sideLengths, orientation, position)
        {
            this.gunModel = G.flameTurretModel;

            damageAmount = 3400;

            this.owner = owner;

            G.activeTurrets.Add(this);
   
            // Make the body, based on BoxObject class
            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);

            // The box's corner sits at minus half the side lengths, so the box is centred on the
            // body, and it is shrunk to 98% of the given size.
            collision.AddPrimitive(
              new Box(-0.5f * sideLengths, orientation, 0.98f * sideLengths), new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            // SetMass returns the centre of mass; the skin is later shifted by its negative so
            // that this point lands on the body origin.
            Vector3 com = SetMass(1);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));
            body.EnableBody();

            scale = sideLengths;
            this.model = model;
            modelTexture = modelTexture;
        }

        /// <summary>
        /// Shoot a flame at the position it needs to
        /// </summary>
        /// <param name="rotation"></param>
        public override void FireTurret(float rotation)
        {
            //If the distance to the player is not far, shoot
            if ((this.PhysicsBody.Position - target.PhysicsBody.Position).Length() < 50)
            {
                //Determine the position
                Vector3 worldTranslation = this.PhysicsBody.Position;

                Vector3 tipPosition = Vector3.Forward;
                // Forward (0,0,-1) is turned about Y, so the direction stays a unit vector; for
                // rotation = π/2 it becomes (-1,0,0).
                tipPosition = Vector3.Transform(tipPosition, Matrix.CreateRotationY(rotation));

                // The flame starts one unit out along the aim direction and 1.4 units up.
                worldTranslation += tipPosition + 1.4f * Vector3.Up;
                FlameObject flame = new FlameObject(owner, G.game, G.missileModel, new Vector3(0.5f, 0.5f, 0.5f), Matrix.CreateRotationY(rotation), (worldTranslation));
                flame.PhysicsBody.Velocity = 12f * (tipPosition);
                flame.PhysicsBody.ApplyGravity = false;
                // With gravity off and almost no mass, the flame keeps a straight path at speed
                // 12.
                flame.PhysicsBody.Mass = 0.001f;
                G.game.Components.Add(flame);
                G.world.AudioManager.PlayCue("rocketFire");
            }
        }

        public override void Shoot(ref float angleDiff)
        {
            // fireDelay drops by one on each call, so setting it to 2*60 leaves 120 calls between
            // shots.
            if (fireDelay > 0) { fireDelay--; return; }
            if (angleDiff < 0.01f)
            {
                fireDelay = 2*60;
                FireTurret(rotation);
                target = null;
            }
        }
    }
}
