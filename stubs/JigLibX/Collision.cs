// Stand-in for JigLibX.Collision of the customised JigLibX physics library: collision skins,
// the collision system (broad phase and contact lists), contacts and materials.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;

namespace JigLibX.Collision
{
    public struct MaterialProperties
    {
        public float Elasticity;
        public float StaticRoughness;
        public float DynamicRoughness;

        public MaterialProperties(float elasticity, float staticRoughness, float dynamicRoughness)
        {
            Elasticity = elasticity;
            StaticRoughness = staticRoughness;
            DynamicRoughness = dynamicRoughness;
        }
    }

    public class MaterialTable
    {
        public enum MaterialID
        {
            /// <summary>
            /// Only BouncyNormal is declared in this stub. JigLibX's MaterialID lists a range of
            /// materials, from not bouncy to bouncy and from smooth to rough.
            /// </summary>
            BouncyNormal
        }

        internal static MaterialProperties Get(int id)
        {
            // Every material id gives these same properties here, and the id is ignored. In
            // JigLibX each MaterialID maps to its own elasticity and roughness.
            return new MaterialProperties(0.9f, 0.5f, 0.3f);
        }
    }

    public class CollisionSkin
    {
        Body owner;
        List<Primitive> primitives = new List<Primitive>();
        internal List<MaterialProperties> materials = new List<MaterialProperties>();
        internal List<Primitive> world = new List<Primitive>();
        internal Vector3 min, max;
        List<CollisionInfo> collisions = new List<CollisionInfo>();

        // A null owner makes a static skin whose primitives are in world space.
        public CollisionSkin(Body owner)
        {
            this.owner = owner;
        }

        public Body Owner { get { return owner; } }

        public List<CollisionInfo> Collisions { get { return collisions; } }

        // Fixed skins are static or belong to an immovable body: they are never pushed.
        internal bool Fixed { get { return owner == null || owner.immovable; } }

        public void AddPrimitive(Primitive prim, MaterialProperties mat)
        {
            primitives.Add(prim);
            materials.Add(mat);
            UpdateWorld();
        }

        public void AddPrimitive(Primitive prim, int materialId)
        {
            // The id is passed on, but MaterialTable.Get ignores it. Every primitive added this
            // way gets the single fixed material.
            AddPrimitive(prim, MaterialTable.Get(materialId));
        }

        public void RemoveAllPrimitives()
        {
            primitives.Clear();
            materials.Clear();
            UpdateWorld();
        }

        public void ApplyLocalTransform(Transform t)
        {
            foreach (Primitive p in primitives)
                p.ApplyTransform(t);
            UpdateWorld();
        }

        // Mass = density times the summed volumes; centre of mass and inertia in skin coordinates.
        public void GetMassProperties(PrimitiveProperties props, out float mass, out Vector3 centerOfMass, out Matrix inertia, out Matrix inertiaCoM)
        {
            mass = 0f;
            centerOfMass = Vector3.Zero;
            foreach (Primitive p in primitives)
            {
                float m = props.density * p.Volume;
                mass += m;
                centerOfMass += m * p.Centre;
            }
            if (mass > 0f)
                centerOfMass /= mass;
            inertia = Zero3();
            inertiaCoM = Zero3();
            foreach (Primitive p in primitives)
            {
                float m = props.density * p.Volume;
                Matrix own = p.Inertia(m);
                inertia = Add3(inertia, Add3(own, Shift(m, p.Centre)));
                inertiaCoM = Add3(inertiaCoM, Add3(own, Shift(m, p.Centre - centerOfMass)));
            }
        }

        static Matrix Zero3()
        {
            Matrix m = new Matrix();
            m.M44 = 1f;
            return m;
        }

        // The 3x3 parts added, M44 kept at 1.
        static Matrix Add3(Matrix a, Matrix b)
        {
            Matrix m = a + b;
            m.M44 = 1f;
            return m;
        }

        // Parallel-axis term m (|d|^2 E - d d^T).
        static Matrix Shift(float m, Vector3 d)
        {
            Matrix s = Matrix.CreateScale(m * d.LengthSquared());
            s.M11 -= m * d.X * d.X; s.M12 -= m * d.X * d.Y; s.M13 -= m * d.X * d.Z;
            s.M21 -= m * d.Y * d.X; s.M22 -= m * d.Y * d.Y; s.M23 -= m * d.Y * d.Z;
            s.M31 -= m * d.Z * d.X; s.M32 -= m * d.Z * d.Y; s.M33 -= m * d.Z * d.Z;
            return s;
        }

        // Line-strip outlines of every primitive, in skin coordinates.
        public VertexPositionColor[] GetLocalSkinWireframe()
        {
            List<Vector3> strip = new List<Vector3>();
            foreach (Primitive p in primitives)
                p.AddWireframe(strip);
            VertexPositionColor[] wf = new VertexPositionColor[strip.Count];
            for (int i = 0; i < wf.Length; i++)
                wf[i] = new VertexPositionColor(strip[i], Color.White);
            return wf;
        }

        // Places the primitives in the world from the owner's pose and refreshes the bounds.
        internal void UpdateWorld()
        {
            world.Clear();
            Matrix m = owner == null ? Matrix.Identity : owner.orientation * Matrix.CreateTranslation(owner.position);
            min = new Vector3(float.MaxValue);
            max = new Vector3(float.MinValue);
            foreach (Primitive p in primitives)
            {
                Primitive w = owner == null ? p : p.Transformed(m);
                Vector3 lo, hi;
                w.GetBounds(out lo, out hi);
                min = Vector3.Min(min, lo);
                max = Vector3.Max(max, hi);
                world.Add(w);
            }
            min -= new Vector3(Narrow.Margin);
            max += new Vector3(Narrow.Margin);
        }
    }

    public class CollisionSkinPair
    {
        internal CollisionSkin skin0, skin1;

        public CollisionSkin Skin0 { get { return skin0; } }
        public CollisionSkin Skin1 { get { return skin1; } }
    }

    // One contact point; the normal points towards body 0.
    internal class Contact
    {
        internal Vector3 Position, Normal, R0, R1, FrictionImpulse;
        internal float Depth, Elasticity, Friction, NormalImpulse, Target;

        internal Contact(Vector3 position, Vector3 normal, float depth)
        {
            Position = position;
            Normal = normal;
            Depth = depth;
        }
    }

    public class CollisionInfo
    {
        CollisionSkinPair skinInfo = new CollisionSkinPair();
        Vector3 dirToBody0;
        internal List<Contact> points;

        internal CollisionInfo(CollisionSkin skin0, CollisionSkin skin1, List<Contact> points)
        {
            skinInfo.skin0 = skin0;
            skinInfo.skin1 = skin1;
            this.points = points;
            foreach (Contact c in points)
                dirToBody0 += c.Normal * System.Math.Max(c.Depth + Narrow.Margin, 0.001f);
            dirToBody0 = dirToBody0.LengthSquared() > 1e-12f ? Vector3.Normalize(dirToBody0) : points[0].Normal;
        }

        public CollisionSkinPair SkinInfo { get { return skinInfo; } }

        // Unit normal from Skin1 towards Skin0.
        public Vector3 DirToBody0 { get { return dirToBody0; } }
    }

    public abstract class CollisionSystem
    {
        internal List<CollisionSkin> statics = new List<CollisionSkin>();

        public bool UseSweepTests { get; set; }

        // Registers a static skin for good.
        public void AddCollisionSkin(CollisionSkin skin)
        {
            skin.UpdateWorld();
            statics.Add(skin);
        }

        // Appends the pairs of skins whose bounds overlap, two entries per pair.
        internal abstract void FindPairs(List<CollisionSkin> skins, List<CollisionSkin> pairs);

        internal static bool Overlap(CollisionSkin a, CollisionSkin b)
        {
            return a.min.X <= b.max.X && a.max.X >= b.min.X && a.min.Y <= b.max.Y && a.max.Y >= b.min.Y
                && a.min.Z <= b.max.Z && a.max.Z >= b.min.Z;
        }

        static bool Skip(CollisionSkin a, CollisionSkin b)
        {
            return a == b || (a.Fixed && b.Fixed) || (a.Owner != null && a.Owner == b.Owner);
        }

        // The contacts between two skins, or null. Skin0 is never fixed unless both are; of two
        // moving bodies the newer is Skin0, so a projectile or pickup finds what it touches, which
        // was made before it, as Skin1.
        internal static CollisionInfo Collide(CollisionSkin a, CollisionSkin b)
        {
            if (!b.Fixed && (a.Fixed || a.Owner.serial < b.Owner.serial))
            {
                CollisionSkin t = a;
                a = b;
                b = t;
            }
            List<Contact> points = new List<Contact>();
            for (int i = 0; i < a.world.Count; i++)
                for (int j = 0; j < b.world.Count; j++)
                {
                    int start = points.Count;
                    Narrow.Collide(a.world[i], b.world[j], points);
                    for (int k = start; k < points.Count; k++)
                    {
                        points[k].Elasticity = a.materials[i].Elasticity * b.materials[j].Elasticity;
                        points[k].Friction = 0.5f * (a.materials[i].DynamicRoughness + b.materials[j].DynamicRoughness);
                    }
                }
            return points.Count == 0 ? null : new CollisionInfo(a, b, points);
        }

        // Finds every contact of the enabled bodies and refreshes the registered skins' lists.
        internal List<CollisionInfo> Detect(List<Body> bodies, float dt)
        {
            List<CollisionSkin> skins = new List<CollisionSkin>(statics);
            foreach (Body b in bodies)
                if (b.CollisionSkin != null)
                {
                    b.CollisionSkin.UpdateWorld();
                    skins.Add(b.CollisionSkin);
                }
            if (UseSweepTests)
                foreach (Body b in bodies)
                    Sweep(b, skins, dt);
            List<CollisionSkin> pairs = new List<CollisionSkin>();
            FindPairs(skins, pairs);
            foreach (CollisionSkin s in skins)
                s.Collisions.Clear();
            List<CollisionInfo> infos = new List<CollisionInfo>();
            for (int i = 0; i < pairs.Count; i += 2)
            {
                if (Skip(pairs[i], pairs[i + 1]))
                    continue;
                CollisionInfo info = Collide(pairs[i], pairs[i + 1]);
                if (info == null)
                    continue;
                info.SkinInfo.Skin0.Collisions.Add(info);
                info.SkinInfo.Skin1.Collisions.Add(info);
                infos.Add(info);
            }
            return infos;
        }

        // A body that would cross more than half its size this step is tested along its path and
        // put where it first touches something.
        void Sweep(Body b, List<CollisionSkin> skins, float dt)
        {
            CollisionSkin skin = b.CollisionSkin;
            if (skin == null || b.immovable || skin.world.Count == 0)
                return;
            Vector3 size = skin.max - skin.min, move = b.velocity * dt;
            float half = 0.5f * System.Math.Min(size.X, System.Math.Min(size.Y, size.Z));
            if (move.Length() <= half || half <= 0f)
                return;
            int steps = System.Math.Min(20, (int)System.Math.Ceiling(move.Length() / half));
            Vector3 start = b.position;
            CollisionSkin path = new CollisionSkin(null);
            path.min = Vector3.Min(skin.min, skin.min + move);
            path.max = Vector3.Max(skin.max, skin.max + move);
            List<CollisionSkin> near = new List<CollisionSkin>();
            foreach (CollisionSkin s in skins)
                if (!Skip(skin, s) && Overlap(path, s))
                    near.Add(s);
            for (int k = 0; k <= steps && near.Count > 0; k++)
            {
                b.position = start + move * ((float)k / steps);
                skin.UpdateWorld();
                foreach (CollisionSkin s in near)
                    if (Overlap(skin, s) && Collide(skin, s) != null)
                        return;
            }
            b.position = start;
            skin.UpdateWorld();
        }
    }

    // Sweep and prune along X.
    public class CollisionSystemSAP : CollisionSystem
    {
        public CollisionSystemSAP()
        {
        }

        internal override void FindPairs(List<CollisionSkin> skins, List<CollisionSkin> pairs)
        {
            List<CollisionSkin> sorted = new List<CollisionSkin>(skins);
            sorted.Sort((a, b) => a.min.X.CompareTo(b.min.X));
            for (int i = 0; i < sorted.Count; i++)
                for (int j = i + 1; j < sorted.Count && sorted[j].min.X <= sorted[i].max.X; j++)
                    if (Overlap(sorted[i], sorted[j]))
                    {
                        pairs.Add(sorted[i]);
                        pairs.Add(sorted[j]);
                    }
        }
    }
}
