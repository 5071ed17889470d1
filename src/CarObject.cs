/*
 * Wraps a JigLibX vehicle as a game physics object that a player can drive, with an optional gun
 * or turret mounted on it. The constructor builds the Car, adopts its chassis body and skin as
 * this object's physics body and collision skin, then fixes the chassis inertia before the wheels
 * are set up. Each Update zeroes the controls when nobody is seated, otherwise poses the owner's
 * seated model on the chassis. It then queues the four wheel models, tags colliding zombies with
 * the owner, and advances the weapon by the frame's elapsed seconds. TurretWeapon is a player
 * weapon whose firing asks the owning ship to drop a turret.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Vehicles;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Aoob2
{
    public class CarObject : PhysicObject
    {
        /// <summary>
        /// Index into G.world.ships of the controlling player; also copied onto zombies this car
        /// hits.
        /// </summary>
        public int owner;
        Car car;

        Model wheel;

        CarWeapon carWeapon;

        G.PositionedModel driver;
        public bool occupied;

        public CarObject(Game game, Model model,
                    Model wheels,
                    bool FWDrive,
                    bool RWDrive,
                    float maxSteerAngle,
                    float steerRate,
                    float wheelSideFriction,
                    float wheelFwdFriction,
                    float wheelTravel,
                    float wheelRadius,
                    float wheelZOffset,
                    float wheelRestingFrac,
                    float wheelDampingFrac,
                    int wheelNumRays,
                    float driveTorque,
                    float gravity,
                    int carWeaponType,
                    int carType)
            : base(game, model)
        {
            // The chassis body and skin created here replace the base object's, so base.Update and
            // collision queries act on the vehicle itself.
            car = new Car(this,
                            FWDrive,
                            RWDrive,
                            maxSteerAngle,
                            steerRate,
                            wheelSideFriction,
                            wheelFwdFriction,
                            wheelTravel,
                            wheelRadius,
                            wheelZOffset,
                            wheelRestingFrac,
                            wheelDampingFrac,
                            wheelNumRays,
                            driveTorque,
                            gravity,
                            carType);
            body = car.Chassis.Body;
            collision = car.Chassis.Skin;
            wheel = wheels;
            SetCarMass(100.0f);

            // Any weapon type other than 0 or 1 leaves carWeapon null, which Update and
            // OperateTurret check before use.
            switch (carWeaponType)
            {
                case 0:
                    carWeapon = new CarWeapon(this);
                    break;
                case 1:
                    carWeapon = new CarTurret(this);
                    break;
            }
        }

        /// <summary>
        /// Replaces whatever weapon is mounted with a new CarTurret.
        /// </summary>
        public void PutTurretOnCar(int type)
        {
            carWeapon = new CarTurret(this);
        }

        public bool KnockTurretOffCar()
        {
            // Next(0, 200) returns 0 to 199, so this branch is taken on one call in 200; the bool
            // result reports whether that happened.
            if (G.random.Next(0, 200) == 1)
            {
                if (carWeapon is CarTurret)
                {
                    carWeapon = new CarWeapon(this);
                    // The dropped turret pickup spawns two units above the car and is thrown
                    // upward and sideways by adding (5, 10, 0) to the car's own velocity.
                    TurretUpgradeObject tpo = new TurretUpgradeObject(
                        G.game,
                        0.25f,
                        1.5f,
                        PhysicsBody.Position + Vector3.Up * 2,
                        G.gatlingModel);
                    G.game.Components.Add(tpo);
                    tpo.PhysicsBody.Velocity = PhysicsBody.Velocity + Vector3.Up * 10 + Vector3.Right * 5;
                }
                else
                {
                    // Without a turret to lose, the hit ejects the owning player from the car
                    // instead.
                    G.world.ships[owner].playerObject.GetOutOfCar();
                }
                return true;
            }
            return false;
        }

        void DrawWheel(Wheel wh, bool rotated)
        {
            Matrix world;
            Matrix rot;
            float steerAngle = wh.SteerAngle;
            if (rotated)
                rot = Matrix.CreateRotationY(MathHelper.ToRadians(180));
            else
                rot = Matrix.Identity;
            
            // XNA multiplies row vectors, so the steps apply left to right: optional 180° flip
            // about Y, roll by the wheel's spin angle, steer about Y, move to the wheel mount plus
            // suspension travel along local up, then into chassis world space.
            world = 
                rot *
                Matrix.CreateRotationZ(MathHelper.ToRadians(-wh.AxisAngle))
                * Matrix.CreateRotationY(MathHelper.ToRadians(steerAngle))
                * Matrix.CreateTranslation(wh.Pos + wh.Displacement * wh.LocalAxisUp)
                * car.Chassis.Body.Orientation * Matrix.CreateTranslation(car.Chassis.Body.Position);
            pm = new G.PositionedModel(wheel, world);
            G.positionedModels.Add(pm);
        }

        public override Matrix WorldMatrix
        {
            get
            {
                return Matrix.CreateScale(scale)
                    * body.Orientation * Matrix.CreateTranslation(body.Position);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (!occupied)
            {
                // With no driver the controls are cleared every frame, so the car coasts under
                // physics alone.
                car.Accelerate = 0;
                car.Steer = 0f;

            }
            else
            {
                // The seated player model sits on the chassis turned a quarter turn about Y and is
                // queued for drawing each frame.
                G.world.ships[owner].playerObject.seated.world =
                    Matrix.CreateRotationY(MathHelper.PiOver2) *
                    body.Orientation * Matrix.CreateTranslation(body.Position);
                G.positionedModels.Add(G.world.ships[owner].playerObject.seated);
            }

            // Wheels 0 and 1 are drawn flipped 180° about Y; wheels 2 and 3 are not.
            DrawWheel(car.Wheels[0], true);
            DrawWheel(car.Wheels[1], true);
            DrawWheel(car.Wheels[2], false);
            DrawWheel(car.Wheels[3], false);

            // Each contact whose other skin is owned by a ZombieObject records this car's owner as
            // that zombie's last attacker.
            foreach (CollisionInfo c in collision.Collisions)
            {
                if (c.SkinInfo.Skin1 != null)
                {
                    if (c.SkinInfo.Skin1.Owner != null)
                    {
                        if (c.SkinInfo.Skin1.Owner.owner is ZombieObject)
                        {
                            ((ZombieObject)(c.SkinInfo.Skin1.Owner.owner)).LastHitByPlayer = owner;
                        }
                    }
                }
            }

            base.Update(gameTime);
            if (carWeapon != null)
                carWeapon.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public void Draw(GameTime gameTime)
        {
            DrawWheel(car.Wheels[0], true);
            DrawWheel(car.Wheels[1], true);
            DrawWheel(car.Wheels[2], false);
            DrawWheel(car.Wheels[3], false);
        }

        public void OperateTurret(Vector2 direction)
        {
            if (carWeapon != null)
                carWeapon.Fire(direction);
        }

        public Car Car
        {
            get { return car; }
        }

        /// <summary>
        /// This code fudges the angular behaviour of the car (approximates it as a cube) so that it
        /// tends to behave in a less eggy way.
        /// </summary>
        void SetCarMass(float mass)
        {
            // Worked example: with mass 100 and a chassis box of size (2, 1, 4), ix = 100/12 × (1
            // + 16) ≈ 141.7, iy = 100/12 × (4 + 16) ≈ 166.7 and iz = 100/12 × (4 + 1) ≈ 41.7, the
            // solid-box formulas on the diagonal's components.
            body.Mass = mass;

            Vector3 boxMin, boxMax;
            car.Chassis.GetDims(out boxMin, out boxMax);

            Vector3 diag = boxMax - boxMin;

            float ix = 1.0f / 12.0f * mass * (diag.Y * diag.Y
                + diag.Z * diag.Z);
            float iy = 1.0f / 12.0f * mass * (diag.X * diag.X
                + diag.Z * diag.Z);
            float iz = 1.0f / 12.0f * mass * (diag.X * diag.X
                + diag.Y * diag.Y);

            Matrix m = Matrix.Identity;
            m.M11 = ix; m.M22 = iy; m.M33 = iz;

            car.Chassis.Body.BodyInertia = m;

            // Wheel setup runs after mass and inertia are set, so it is the last step of
            // construction.
            car.SetupDefaultWheels();

        }
    }

    class TurretWeapon : Weapon
    {
        const float mineSpawnDistance = 8;

        public TurretWeapon(Ship owner)
            : base(owner)
        {
            damageAmount = 2000;
            weaponName = "Turret";
            fireDelay = 1f;
        }

        public override void Fire(PlayerObject playerObject)
        {
            // Firing places nothing itself; it forwards to the ship that owns this player, looked
            // up by index.
            G.world.ships[playerObject.owner].DropTurret();
        }

        public override void DropMe(PlayerObject playerObject)
        {
        }
    }
}
