/*
 * A turret variant that fires missiles with a long reload. The constructor sets the rocket gun
 * model and 3400 damage, and builds its own box body. Shoot waits out a countdown, then fires once
 * when aimed and drops the target. FireTurret spawns a MissileObject only when the target is
 * within 50 units.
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
    public class RocketTurretObject : TurretObject
    {
        public RocketTurretObject(int owner, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(owner, game, model, sideLengths, orientation, position)
        {
            gunModel = G.rocketTurretModel;
            damageAmount = 3400;
            this.owner = owner;
            G.activeTurrets.Add(this);

            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new Box(-0.5f * sideLengths, orientation, 0.98f * sideLengths),
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

            body.EnableBody();

            this.scale = sideLengths;

            this.model = model;

            if (modelTexture == null)
            {
                modelTexture = modelTexture;
            }       
        }

        public override void FireTurret(float rotation)
        {
            // target must be set here; Shoot is only reached from Update when target is not null.
            if ((this.PhysicsBody.Position - target.PhysicsBody.Position).Length() < 50f)
            {
                Vector3 worldPos = PhysicsBody.Position;
                Vector3 direction = Vector3.Forward;

                direction = Vector3.Transform(direction, Matrix.CreateRotationY(rotation));

                // Spawn point is one unit along the facing and 1.4 up from the body centre.
                worldPos += direction + 1.4f * Vector3.Up;

                MissileObject bullet = new MissileObject(owner, G.game, G.missileModel, new Vector3(.5f, .5f, .5f), Matrix.CreateRotationY(rotation), worldPos, damageAmount);
                bullet.PhysicsBody.Velocity = 25f * direction;


                // With gravity off, the missile keeps the level 25-unit-per-second velocity set
                // along the facing.
                bullet.PhysicsBody.ApplyGravity = false;
                bullet.PhysicsBody.Mass = .001f;

                G.game.Components.Add(bullet);
                G.world.AudioManager.PlayCue("rocketFire");
            }
        }

        public override void Shoot(ref float angleDiff)
        {
            if (fireDelay > 0)
            {
                // fireDelay counts Update calls, not time.
                fireDelay--;
            }
            else
            {
                if (angleDiff < .01f)
                {
                    // 120 updates between rockets, four times the base turret's 30. The target is
                    // cleared after each shot, so a new one must be assigned.
                    fireDelay = 120;


                    FireTurret(rotation);
                    target = null;
                }
            }


        }
    }
}
