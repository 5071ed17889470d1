// Stand-in for JigLibX.Physics of the customised JigLibX physics library: rigid bodies and the
// physics system that steps them and resolves their contacts.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Vehicles;

namespace JigLibX.Physics
{
    public class Body
    {
        // The game object this body belongs to (customisation).
        public GameComponent owner;

        internal Vector3 position, velocity, angularVelocity, oldVelocity, force, torque;
        internal Matrix orientation = Matrix.Identity, oldOrientation = Matrix.Identity;
        internal Matrix invInertia = Matrix.Identity;
        internal float mass = 1f;
        internal bool immovable, applyGravity = true, active = true;
        // Counts bodies in the order they are made; the newer of two moving bodies is Skin0.
        internal readonly int serial = ++made;
        static int made;
        PhysicsSystem system;
        CollisionSkin skin;

        public Body()
        {
        }

        public CollisionSkin CollisionSkin
        {
            get { return skin; }
            set { skin = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; active = true; }
        }

        // The game sets the facing of players, enemies and pickups every frame; a written
        // orientation also stops the spin, so spin the game never sees can't push them about.
        public Matrix Orientation
        {
            get { return orientation; }
            set { orientation = value; angularVelocity = Vector3.Zero; active = true; }
        }

        public Vector3 Velocity
        {
            get { return velocity; }
            set { velocity = value; active = true; }
        }

        /// <summary>
        /// This property can only be set here, whereas a JigLibX body also lets its angular
        /// velocity be read.
        /// </summary>
        public Vector3 AngularVelocity
        {
            set { angularVelocity = value; active = true; }
        }

        // The velocity and orientation at the start of the last step.
        public Vector3 OldVelocity { get { return oldVelocity; } }

        public Matrix OldOrientation
        {
            get { return oldOrientation; }
            set { oldOrientation = value; }
        }

        // Changes only the linear response; the inertia stays.
        public float Mass
        {
            get { return mass; }
            set { mass = value; }
        }

        public Matrix BodyInertia
        {
            set
            {
                Matrix m = value;
                m.M44 = 1f;
                if (System.Math.Abs(m.Determinant()) > 1e-12f)
                    invInertia = Matrix.Invert(m);
            }
        }

        public void SetBodyInertia(float ixx, float iyy, float izz)
        {
            invInertia = Matrix.Identity;
            invInertia.M11 = 1f / ixx;
            invInertia.M22 = 1f / iyy;
            invInertia.M33 = 1f / izz;
        }

        // Infinite mass: neither gravity nor contacts move it, but it still collides.
        public bool Immovable
        {
            set { immovable = value; active = true; }
        }

        public bool ApplyGravity
        {
            set { applyGravity = value; }
        }

        // Accepted; bodies are never frozen automatically.
        public bool AllowFreezing { get; set; }

        public bool IsBodyEnabled { get { return system != null; } }

        public void MoveTo(Vector3 pos, Matrix orient)
        {
            position = pos;
            orientation = orient;
            active = true;
            if (skin != null)
                skin.UpdateWorld();
        }

        public void SetOrientation(Matrix orient)
        {
            Orientation = orient;
        }

        // Joins the current physics system; the body is woken and its skin collides.
        public void EnableBody()
        {
            active = true;
            if (system != null)
                return;
            system = PhysicsSystem.CurrentPhysicsSystem;
            system.bodies.Add(this);
        }

        // Leaves its system; the skin keeps its last contacts.
        public void DisableBody()
        {
            if (system == null)
                return;
            system.bodies.Remove(this);
            system = null;
        }

        public void SetActive()
        {
            active = true;
        }

        // Stops the body until something wakes it.
        public void SetInactive()
        {
            active = false;
        }

        public void ClearForces()
        {
            force = torque = Vector3.Zero;
        }

        public void ApplyWorldImpulse(Vector3 impulse)
        {
            if (!immovable)
                velocity += impulse / mass;
            active = true;
        }

        public void ApplyBodyImpulse(Vector3 impulse)
        {
            ApplyWorldImpulse(Vector3.TransformNormal(impulse, orientation));
        }

        public void ApplyBodyAngImpulse(Vector3 angImpulse)
        {
            if (!immovable)
                angularVelocity += Vector3.TransformNormal(Vector3.TransformNormal(angImpulse, invInertia), orientation);
            active = true;
        }

        // Moves skin-local wireframe vertices to the world by the body's pose.
        public void TransformWireframe(VertexPositionColor[] wf)
        {
            Matrix m = orientation * Matrix.CreateTranslation(position);
            for (int i = 0; i < wf.Length; i++)
                wf[i].Position = Vector3.Transform(wf[i].Position, m);
        }

        internal float InvMass { get { return immovable ? 0f : 1f / mass; } }

        // World inverse inertia times v.
        internal Vector3 InvInertiaWorld(Vector3 v)
        {
            if (immovable)
                return Vector3.Zero;
            Vector3 local = Vector3.TransformNormal(v, Matrix.Transpose(orientation));
            return Vector3.TransformNormal(Vector3.TransformNormal(local, invInertia), orientation);
        }

        internal Vector3 VelocityAt(Vector3 r)
        {
            return velocity + Vector3.Cross(angularVelocity, r);
        }

        // An impulse at offset r from the centre of mass.
        internal void ApplyImpulseAt(Vector3 j, Vector3 r)
        {
            if (immovable)
                return;
            velocity += j / mass;
            angularVelocity += InvInertiaWorld(Vector3.Cross(r, j));
            if (j.LengthSquared() > 1e-8f)
                active = true;
        }

        // A force at world point p, applied over the next step.
        internal void AddWorldForce(Vector3 f, Vector3 p)
        {
            force += f;
            torque += Vector3.Cross(p - position, f);
        }

        internal void Integrate(float dt)
        {
            position += velocity * dt;
            float w = angularVelocity.Length();
            if (w * dt > 1e-7f)
            {
                Quaternion q = Quaternion.CreateFromRotationMatrix(orientation * Matrix.CreateFromAxisAngle(angularVelocity / w, w * dt));
                q.Normalize();
                orientation = Matrix.CreateFromQuaternion(q);
            }
        }
    }

    public class PhysicsSystem
    {
        public enum Solver
        {
            Normal
        }

        static PhysicsSystem current;
        internal List<Body> bodies = new List<Body>();
        internal List<Car> cars = new List<Car>();
        Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const int Iterations = 10;

        public PhysicsSystem()
        {
            current = this;
            CollisionSystem = new CollisionSystemSAP();
        }

        // The system constructed last.
        public static PhysicsSystem CurrentPhysicsSystem { get { return current; } }

        public CollisionSystem CollisionSystem { get; set; }

        // Accepted; bodies are never frozen automatically.
        public bool EnableFreezing { get; set; }

        /// <summary>
        /// The choice is stored but never read, so every step runs the same sequential-impulse
        /// solver, whereas JigLibX's PhysicsSystem also offers Fast, Combined and Accumulated
        /// solvers and steps with the one selected.
        /// </summary>
        public Solver SolverType { get; set; }

        public Vector3 Gravity { get { return gravity; } }

        // One step: old state, car forces, gravity, contacts, impulses, motion, then pushing apart
        // what still overlaps.
        public void Integrate(float dt)
        {
            if (dt <= 0f)
                return;
            List<Body> moving = new List<Body>();
            foreach (Body b in bodies)
            {
                b.oldVelocity = b.velocity;
                b.oldOrientation = b.orientation;
                if (!b.immovable && b.active)
                    moving.Add(b);
            }
            foreach (Car car in cars)
                if (car.Chassis.Body.IsBodyEnabled)
                    car.Update(dt);
            foreach (Body b in moving)
            {
                if (b.applyGravity)
                    b.velocity += gravity * dt;
                b.velocity += b.force * (dt / b.mass);
                b.angularVelocity += b.InvInertiaWorld(b.torque * dt);
            }
            foreach (Body b in bodies)
                b.ClearForces();
            List<CollisionInfo> infos = CollisionSystem.Detect(bodies, dt);
            Prepare(infos, dt);
            for (int i = 0; i < Iterations; i++)
                foreach (CollisionInfo info in infos)
                    Solve(info);
            foreach (Body b in bodies)
                if (!b.immovable && b.active)
                    b.Integrate(dt);
            foreach (CollisionInfo info in infos)
                Separate(info, dt);
        }

        static float NormalVelocity(Body b0, Body b1, Contact c)
        {
            Vector3 v = b0.VelocityAt(c.R0);
            if (b1 != null)
                v -= b1.VelocityAt(c.R1);
            return Vector3.Dot(v, c.Normal);
        }

        void Prepare(List<CollisionInfo> infos, float dt)
        {
            foreach (CollisionInfo info in infos)
            {
                Body b0 = info.SkinInfo.Skin0.Owner, b1 = info.SkinInfo.Skin1.Owner;
                foreach (Contact c in info.points)
                {
                    c.R0 = c.Position - b0.position;
                    c.R1 = b1 == null ? Vector3.Zero : c.Position - b1.position;
                    float vn = NormalVelocity(b0, b1, c);
                    // A gap may close within the step; a fast approach bounces.
                    if (c.Depth < 0f)
                        c.Target = c.Depth / dt;
                    else
                        c.Target = vn < -2f ? -c.Elasticity * vn : 0f;
                }
            }
        }

        static float InverseMassAlong(Body b0, Body b1, Contact c, Vector3 d)
        {
            float k = b0.InvMass + Vector3.Dot(d, Vector3.Cross(b0.InvInertiaWorld(Vector3.Cross(c.R0, d)), c.R0));
            if (b1 != null)
                k += b1.InvMass + Vector3.Dot(d, Vector3.Cross(b1.InvInertiaWorld(Vector3.Cross(c.R1, d)), c.R1));
            return k;
        }

        static void Apply(Body b0, Body b1, Contact c, Vector3 j)
        {
            b0.ApplyImpulseAt(j, c.R0);
            if (b1 != null)
                b1.ApplyImpulseAt(-j, c.R1);
        }

        // One pass of sequential impulses with accumulated clamping.
        static void Solve(CollisionInfo info)
        {
            Body b0 = info.SkinInfo.Skin0.Owner, b1 = info.SkinInfo.Skin1.Owner;
            foreach (Contact c in info.points)
            {
                float k = InverseMassAlong(b0, b1, c, c.Normal);
                if (k <= 0f)
                    continue;
                float total = System.Math.Max(c.NormalImpulse + (c.Target - NormalVelocity(b0, b1, c)) / k, 0f);
                Apply(b0, b1, c, c.Normal * (total - c.NormalImpulse));
                c.NormalImpulse = total;

                Vector3 v = b0.VelocityAt(c.R0) - (b1 == null ? Vector3.Zero : b1.VelocityAt(c.R1));
                Vector3 vt = v - c.Normal * Vector3.Dot(v, c.Normal);
                float speed = vt.Length();
                if (speed < 1e-6f)
                    continue;
                Vector3 t = vt / speed;
                float kt = InverseMassAlong(b0, b1, c, t);
                Vector3 friction = c.FrictionImpulse - t * (speed / kt);
                float limit = c.Friction * c.NormalImpulse;
                if (friction.Length() > limit)
                    friction *= limit / friction.Length();
                Apply(b0, b1, c, friction - c.FrictionImpulse);
                c.FrictionImpulse = friction;
            }
        }

        // Pushes the bodies apart along the deepest contact, lighter ones further.
        static void Separate(CollisionInfo info, float dt)
        {
            Body b0 = info.SkinInfo.Skin0.Owner, b1 = info.SkinInfo.Skin1.Owner;
            Contact deepest = info.points[0];
            foreach (Contact c in info.points)
                if (c.Depth > deepest.Depth)
                    deepest = c;
            float depth = deepest.Depth - NormalVelocity(b0, b1, deepest) * dt - 0.01f;
            float w0 = b0.active ? b0.InvMass : 0f, w1 = b1 == null || !b1.active ? 0f : b1.InvMass;
            if (depth <= 0f || w0 + w1 <= 0f)
                return;
            Vector3 push = deepest.Normal * System.Math.Min(0.5f * depth, 1f) / (w0 + w1);
            b0.position += push * w0;
            if (b1 != null)
                b1.position -= push * w1;
        }
    }
}
