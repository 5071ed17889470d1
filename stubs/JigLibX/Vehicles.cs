// Stand-in for JigLibX.Vehicles of the customised JigLibX physics library: a car as a chassis body
// held up by four raycast wheels that drive, steer and brake it.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;

namespace JigLibX.Vehicles
{
    public class ChassisBody : Body
    {
    }

    // The hull: local X is forward, Y up, Z along the axles; the origin is at the bottom centre.
    public class Chassis
    {
        ChassisBody body = new ChassisBody();
        CollisionSkin skin;
        Vector3 min, max;

        // carType 0 is the buggy, 1 the taller ice-cream truck.
        internal Chassis(GameComponent owner, int carType)
        {
            float length = carType == 1 ? 7.5f : 6.875f, width = carType == 1 ? 3f : 2.875f, height = carType == 1 ? 3f : 2f;
            body.owner = owner;
            skin = new CollisionSkin(body);
            body.CollisionSkin = skin;
            min = new Vector3(-0.5f * length, 0f, -0.5f * width);
            max = new Vector3(0.5f * length, height, 0.5f * width);
            MaterialProperties mat = new MaterialProperties(0.3f, 0.5f, 0.3f);
            skin.AddPrimitive(new Box(min, Matrix.Identity, new Vector3(length, 0.6f * height, width)), mat);
            skin.AddPrimitive(new Box(new Vector3(min.X + 0.05f * length, 0.4f * height, 0.9f * min.Z), Matrix.Identity,
                new Vector3(0.65f * length, 0.6f * height, 0.9f * width)), mat);
        }

        public ChassisBody Body { get { return body; } }

        public CollisionSkin Skin { get { return skin; } }

        // The hull bounds in body coordinates.
        public void GetDims(out Vector3 min, out Vector3 max)
        {
            min = this.min;
            max = this.max;
        }
    }

    public class Wheel
    {
        internal Vector3 pos;
        internal float steerAngle, axisAngle, displacement, spin;
        internal bool front, driven;

        // Degrees about the chassis up axis.
        public float SteerAngle { get { return steerAngle; } }

        // Accumulated spin in degrees about the axle (chassis Z).
        public float AxisAngle { get { return axisAngle; } }

        // The mount in chassis coordinates, with the suspension fully extended.
        public Vector3 Pos { get { return pos; } }

        // Suspension compression along LocalAxisUp.
        public float Displacement { get { return displacement; } }

        public Vector3 LocalAxisUp { get { return Vector3.Up; } }
    }

    public class Car
    {
        const float MaxSpeed = 30f;
        Chassis chassis;
        List<Wheel> wheels = new List<Wheel>();
        bool fwDrive, rwDrive;
        float maxSteerAngle, steerRate, sideFriction, fwdFriction, travel, radius, zOffset, restingFrac, dampingFrac;
        float driveTorque, gravity, spring, damping, steering;

        /// <summary>
        /// wheelNumRays is ignored: each wheel casts a single ray straight down from its mount,
        /// where JigLibX casts that many rays per wheel.
        /// </summary>
        public Car(GameComponent owner, bool fwDrive, bool rwDrive, float maxSteerAngle, float steerRate, float wheelSideFriction,
            float wheelFwdFriction, float wheelTravel, float wheelRadius, float wheelZOffset, float wheelRestingFrac,
            float wheelDampingFrac, int wheelNumRays, float driveTorque, float gravity, int carType)
        {
            this.fwDrive = fwDrive;
            this.rwDrive = rwDrive;
            this.maxSteerAngle = maxSteerAngle;
            this.steerRate = steerRate;
            sideFriction = wheelSideFriction;
            fwdFriction = wheelFwdFriction;
            travel = wheelTravel;
            radius = wheelRadius;
            zOffset = wheelZOffset;
            restingFrac = wheelRestingFrac;
            dampingFrac = wheelDampingFrac;
            this.driveTorque = driveTorque;
            this.gravity = gravity;
            chassis = new Chassis(owner, carType);
        }

        public Chassis Chassis { get { return chassis; } }

        // 0 and 1 are on the -Z side, 2 and 3 on the +Z side; 0 and 2 are the front wheels.
        public List<Wheel> Wheels { get { return wheels; } }

        // Throttle in [-1, 1]; positive drives towards +X.
        public float Accelerate { get; set; }

        // In [-1, 1]; positive turns left.
        public float Steer { get; set; }

        public float HBrake { get; set; }

        // Four wheels from the hull size; the springs carry the chassis mass with the wheels at
        // the resting fraction of their travel.
        public void SetupDefaultWheels()
        {
            Vector3 min, max;
            chassis.GetDims(out min, out max);
            wheels.Clear();
            for (int i = 0; i < 4; i++)
            {
                Wheel w = new Wheel();
                w.front = i % 2 == 0;
                w.driven = w.front ? fwDrive : rwDrive;
                w.pos = new Vector3(w.front ? max.X - 2f * radius : min.X + 2f * radius, min.Y + zOffset, (i < 2 ? min.Z : max.Z) * 0.85f);
                wheels.Add(w);
            }
            float share = chassis.Body.Mass / wheels.Count;
            spring = share * gravity / (travel * restingFrac);
            damping = 2f * (float)System.Math.Sqrt(spring * share) * dampingFrac;
        }

        // Enables the chassis and lets the current system drive it each step.
        public void EnableCar()
        {
            chassis.Body.EnableBody();
            if (!PhysicsSystem.CurrentPhysicsSystem.cars.Contains(this))
                PhysicsSystem.CurrentPhysicsSystem.cars.Add(this);
        }

        internal void Update(float dt)
        {
            Body body = chassis.Body;
            Matrix pose = body.orientation * Matrix.CreateTranslation(body.position);
            Vector3 up = body.orientation.Up;
            steering += MathHelper.Clamp(MathHelper.Clamp(Steer, -1f, 1f) - steering, -steerRate * dt, steerRate * dt);
            int driven = 0;
            foreach (Wheel w in wheels)
                if (w.driven)
                    driven++;
            float share = body.Mass / wheels.Count;
            foreach (Wheel w in wheels)
            {
                w.steerAngle = w.front ? steering * maxSteerAngle : 0f;
                Vector3 origin = Vector3.Transform(w.pos + Vector3.Up * travel, pose), normal;
                float t, last = w.displacement;
                w.axisAngle += MathHelper.ToDegrees(w.spin * dt);
                if (!RayCast(origin, -up, travel + radius, out t, out normal))
                {
                    w.displacement = 0f;
                    continue;
                }
                w.displacement = MathHelper.Clamp(travel + radius - t, 0f, travel);
                Vector3 contact = origin - up * t;
                float load = System.Math.Max(0f, spring * w.displacement + damping * (w.displacement - last) / dt);
                Matrix steer = Matrix.CreateRotationY(MathHelper.ToRadians(w.steerAngle)) * body.orientation;
                Vector3 forward = steer.Right - normal * Vector3.Dot(steer.Right, normal);
                if (forward.LengthSquared() < 1e-6f)
                    continue;
                forward.Normalize();
                Vector3 side = Vector3.Cross(forward, normal);
                Vector3 v = body.VelocityAt(contact - body.position);
                float vf = Vector3.Dot(v, forward), vs = Vector3.Dot(v, side);
                w.spin = vf / radius;

                float grip = MathHelper.Clamp(-vs * share / dt, -sideFriction * load, sideFriction * load);
                float drive = 0f;
                if (w.driven)
                {
                    drive = Accelerate * driveTorque / (radius * driven);
                    if (Accelerate * vf > 0f)
                        drive *= System.Math.Max(0f, 1f - System.Math.Abs(vf) / MaxSpeed);
                }
                float brake = HBrake > 0.5f && !w.front ? fwdFriction * load : (System.Math.Abs(Accelerate) < 0.01f ? 0.3f * load : 0.02f * load);
                drive += MathHelper.Clamp(-vf * share / dt, -brake, brake);
                drive = MathHelper.Clamp(drive, -fwdFriction * load, fwdFriction * load);
                body.AddWorldForce(up * load + forward * drive + side * grip, contact);
            }
        }

        // The nearest hit along the ray among every other skin of the current system.
        bool RayCast(Vector3 origin, Vector3 dir, float length, out float t, out Vector3 normal)
        {
            PhysicsSystem system = PhysicsSystem.CurrentPhysicsSystem;
            List<CollisionSkin> skins = new List<CollisionSkin>(system.CollisionSystem.statics);
            foreach (Body b in system.bodies)
                if (b.CollisionSkin != null && b != chassis.Body)
                    skins.Add(b.CollisionSkin);
            Vector3 end = origin + dir * length, lo = Vector3.Min(origin, end), hi = Vector3.Max(origin, end);
            t = float.MaxValue;
            normal = Vector3.Up;
            foreach (CollisionSkin s in skins)
            {
                if (lo.X > s.max.X || lo.Y > s.max.Y || lo.Z > s.max.Z || hi.X < s.min.X || hi.Y < s.min.Y || hi.Z < s.min.Z)
                    continue;
                foreach (Primitive p in s.world)
                {
                    float u;
                    Vector3 n;
                    if (p.RayCast(origin, dir, length, out u, out n) && u < t)
                    {
                        t = u;
                        normal = n;
                    }
                }
            }
            return t <= length;
        }
    }
}
