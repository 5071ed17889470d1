/*
 * Implements a car-mounted gatling turret aimed with the right stick. Each Fire call first turns
 * the turret toward the stick direction, measured in the car's frame. When the cooldown allows, it
 * also spawns a long bullet along the turret's heading. Update counts the cooldown down and queues
 * the turret model for drawing every frame, so Fire only spawns bullets when Update is also being
 * called.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class CarTurret : CarWeapon
    {
        public CarTurret(CarObject carObject)
            : base(carObject)
        {
            this.pm = new G.PositionedModel(G.gatlingModel, Matrix.Identity);
        }

        public override void Fire(Vector2 rightStick)
        {
            // Turn the turret towards the direction of the stick.
            Vector2 turretDirection = new Vector2((float)Math.Sin(rotation), -(float)Math.Cos(rotation));
            // turretRight is turretDirection turned a quarter turn, used only to decide which way
            // to turn.
            Vector2 turretRight = new Vector2(-turretDirection.Y, turretDirection.X);

            // The stick is negated and carried into world space by the car's orientation so it
            // lines up with the turret's heading.
            Vector3 aim = new Vector3(-rightStick.X, 0f, -rightStick.Y);
            aim = Vector3.Transform(aim, carObject.PhysicsBody.Orientation);
            Vector2 aimDirection = Vector2.Normalize(new Vector2(aim.X, aim.Z));

            // Acos of the dot product gives the unsigned angle from 0 to pi, and the sign comes
            // from the right-hand test below.
            float angle = (float)Math.Acos(Vector2.Dot(aimDirection, turretDirection));
            float turnSign = Vector2.Dot(aimDirection, turretRight) > 0f ? 1f : -1f;

            if (angle > 0f)
            {
                // A stick pushed past 0.75 snaps the turret straight onto the aim; a lighter push
                // turns at most 0.096 rad per call, so a 0.5 rad gap closes in about six calls.
                if (rightStick.Length() > 0.75f)
                {
                    rotation += angle * turnSign;
                }
                else
                {
                    rotation += turnSign * Math.Min(angle, 0.016f * 6f);
                }
            }

            // Turning happens before this check, so the turret keeps tracking the stick during the
            // cooldown.
            if (timeToNextFire > 0f)
            {
                return;
            }

            // The model transform is refreshed so it matches the rotation just applied.
            UpdateWorld();

            timeToNextFire = fireDelay;

            Vector3 position = carObject.PhysicsBody.Position;

            Vector3 forward = Vector3.Backward;
            // The extra half turn makes the bullet travel along the direction the turret model
            // faces.
            forward = Vector3.Transform(forward, Matrix.CreateRotationY(rotation + MathHelper.Pi) * carObject.PhysicsBody.Orientation);
            position += 2.25f * Vector3.Up;

            // The bullet is stretched 2.5 units along its length and turned with the turret, so it
            // looks like a tracer along its path.
            BulletObject bullet = new BulletObject(carObject.owner, G.game, G.sphere, new Vector3(0.5f, 0.5f, 2.5f), Matrix.CreateRotationY(rotation) * carObject.PhysicsBody.Orientation, position, damageAmount);
            bullet.PhysicsBody.Velocity = G.bulletSpeed * forward;
            bullet.PhysicsBody.ApplyGravity = false;
            bullet.PhysicsBody.Mass = 0.001f;
            G.game.Components.Add(bullet);

            G.game.audioManager.PlayFire("tiger");
        }

        public override void Update(float elapsedTime)
        {
            if (timeToNextFire > 0f)
            {
                // The cooldown is clamped so it never drops below zero.
                timeToNextFire = MathHelper.Max(timeToNextFire - elapsedTime, 0f);
            }

            UpdateWorld();

            G.positionedModels.Add(pm);
        }
    }
}
