// Stand-in for JigLibX.Geometry of the customised JigLibX physics library: the collision shapes
// (box, sphere, capsule, plane, heightmap, triangle mesh) and their mass properties.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Math;
using JigLibX.Utils;

namespace JigLibX.Geometry
{
    internal delegate float DistanceFunc(Vector3 p, out Vector3 normal);

    public abstract class Primitive
    {
        // A copy moved by the rigid transform m; static shapes return themselves.
        internal abstract Primitive Transformed(Matrix m);
        internal abstract void ApplyTransform(Transform t);
        internal abstract void GetBounds(out Vector3 min, out Vector3 max);
        internal abstract void AddWireframe(List<Vector3> strip);

        // Signed distance from p to the solid (negative inside) and the outward normal there.
        internal abstract float Distance(Vector3 p, out Vector3 normal);

        internal virtual float Volume { get { return 0f; } }
        internal virtual Vector3 Centre { get { return Vector3.Zero; } }

        // Inertia about the shape's centre, in skin axes, for the given mass.
        internal virtual Matrix Inertia(float mass) { return Matrix.Identity; }

        // Sphere tracing along the ray, using Distance.
        internal virtual bool RayCast(Vector3 origin, Vector3 dir, float length, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.Up;
            for (int i = 0; i < 32 && t <= length; i++)
            {
                float d = Distance(origin + dir * t, out normal);
                if (d < 0.002f)
                    return true;
                t += d;
            }
            return false;
        }

        internal static Matrix Rotation(Matrix m)
        {
            m.Translation = Vector3.Zero;
            return m;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.LengthSquared();
            if (len2 < 1e-10f)
                return a;
            return a + ab * MathHelper.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f);
        }

        // Distance to a rounded segment (a sphere when a == b).
        internal static float RoundDistance(Vector3 a, Vector3 b, float radius, Vector3 p, out Vector3 normal)
        {
            Vector3 v = p - ClosestOnSegment(a, b, p);
            float d = v.Length();
            normal = d > 1e-6f ? v / d : Vector3.Up;
            return d - radius;
        }

        internal static void AddCircle(List<Vector3> strip, Vector3 c, Vector3 u, Vector3 v, float r)
        {
            for (int i = 0; i <= 16; i++)
            {
                float a = i * MathHelper.TwoPi / 16f;
                strip.Add(c + r * ((float)System.Math.Cos(a) * u + (float)System.Math.Sin(a) * v));
            }
        }
    }

    public class Box : Primitive
    {
        internal Vector3 position;
        internal Matrix orientation;
        internal Vector3 sides;

        // pos is a corner; the box spans pos + (u * sideLengths) in orient's axes for u in [0,1]^3.
        public Box(Vector3 pos, Matrix orient, Vector3 sideLengths)
        {
            position = pos;
            orientation = Rotation(orient);
            sides = sideLengths;
        }

        internal override Vector3 Centre
        {
            get { return position + Vector3.TransformNormal(sides * 0.5f, orientation); }
        }

        internal override float Volume { get { return sides.X * sides.Y * sides.Z; } }

        internal Vector3[] Axes
        {
            get { return new Vector3[] { orientation.Right, orientation.Up, orientation.Backward }; }
        }

        internal Vector3[] Corners()
        {
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                Vector3 u = new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1);
                c[i] = position + Vector3.TransformNormal(u * sides, orientation);
            }
            return c;
        }

        internal override Primitive Transformed(Matrix m)
        {
            return new Box(Vector3.Transform(position, m), orientation * m, sides);
        }

        internal override void ApplyTransform(Transform t)
        {
            position = Vector3.Transform(position, t.Orientation) + t.Position;
            orientation = orientation * t.Orientation;
        }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = Centre, e = Vector3.Zero;
            Vector3[] axes = Axes;
            for (int i = 0; i < 3; i++)
            {
                float h = 0.5f * (i == 0 ? sides.X : i == 1 ? sides.Y : sides.Z);
                e += h * new Vector3(System.Math.Abs(axes[i].X), System.Math.Abs(axes[i].Y), System.Math.Abs(axes[i].Z));
            }
            min = c - e;
            max = c + e;
        }

        internal override float Distance(Vector3 p, out Vector3 normal)
        {
            Vector3 d = p - Centre;
            Vector3[] axes = Axes;
            Vector3 outside = Vector3.Zero;
            float minPen = float.MaxValue;
            normal = Vector3.Up;
            for (int i = 0; i < 3; i++)
            {
                float h = 0.5f * (i == 0 ? sides.X : i == 1 ? sides.Y : sides.Z);
                float l = Vector3.Dot(d, axes[i]);
                if (l > h)
                    outside += (l - h) * axes[i];
                else if (l < -h)
                    outside += (l + h) * axes[i];
                float pen = h - System.Math.Abs(l);
                if (pen < minPen)
                {
                    minPen = pen;
                    normal = l < 0 ? -axes[i] : axes[i];
                }
            }
            float dist = outside.Length();
            if (dist > 0f)
            {
                normal = outside / dist;
                return dist;
            }
            return -minPen;
        }

        internal override Matrix Inertia(float mass)
        {
            Vector3 s = sides * sides;
            Matrix local = Matrix.Identity;
            local.M11 = mass / 12f * (s.Y + s.Z);
            local.M22 = mass / 12f * (s.X + s.Z);
            local.M33 = mass / 12f * (s.X + s.Y);
            return Matrix.Transpose(orientation) * local * orientation;
        }

        internal override void AddWireframe(List<Vector3> strip)
        {
            Vector3[] c = Corners();
            foreach (int i in new int[] { 0, 1, 3, 2, 0, 4, 5, 1, 5, 7, 3, 7, 6, 2, 6, 4 })
                strip.Add(c[i]);
        }
    }

    public class Sphere : Primitive
    {
        internal Vector3 position;
        internal float radius;

        public Sphere(Vector3 pos, float radius)
        {
            position = pos;
            this.radius = radius;
        }

        internal override Vector3 Centre { get { return position; } }

        internal override float Volume { get { return 4f / 3f * MathHelper.Pi * radius * radius * radius; } }

        internal override Primitive Transformed(Matrix m)
        {
            return new Sphere(Vector3.Transform(position, m), radius);
        }

        internal override void ApplyTransform(Transform t)
        {
            position = Vector3.Transform(position, t.Orientation) + t.Position;
        }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = position - new Vector3(radius);
            max = position + new Vector3(radius);
        }

        internal override float Distance(Vector3 p, out Vector3 normal)
        {
            return RoundDistance(position, position, radius, p, out normal);
        }

        internal override Matrix Inertia(float mass)
        {
            return Matrix.CreateScale(0.4f * mass * radius * radius);
        }

        internal override void AddWireframe(List<Vector3> strip)
        {
            AddCircle(strip, position, Vector3.Right, Vector3.Up, radius);
            AddCircle(strip, position, Vector3.Right, Vector3.Backward, radius);
            AddCircle(strip, position, Vector3.Backward, Vector3.Up, radius);
        }
    }

    public class Capsule : Primitive
    {
        internal Vector3 position;
        internal Matrix orientation;
        internal float radius;
        internal float length;

        // The axis runs from pos along orient's local +Z for length (the straight part); caps of
        // radius lie beyond both ends.
        public Capsule(Vector3 pos, Matrix orient, float radius, float length)
        {
            position = pos;
            orientation = Rotation(orient);
            this.radius = radius;
            this.length = length;
        }

        internal Vector3 End { get { return position + orientation.Backward * length; } }

        internal override Vector3 Centre { get { return position + orientation.Backward * (0.5f * length); } }

        internal override float Volume
        {
            get { return MathHelper.Pi * radius * radius * (length + 4f / 3f * radius); }
        }

        internal override Primitive Transformed(Matrix m)
        {
            return new Capsule(Vector3.Transform(position, m), orientation * m, radius, length);
        }

        internal override void ApplyTransform(Transform t)
        {
            position = Vector3.Transform(position, t.Orientation) + t.Position;
            orientation = orientation * t.Orientation;
        }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 e = End;
            min = Vector3.Min(position, e) - new Vector3(radius);
            max = Vector3.Max(position, e) + new Vector3(radius);
        }

        internal override float Distance(Vector3 p, out Vector3 normal)
        {
            return RoundDistance(position, End, radius, p, out normal);
        }

        internal override Matrix Inertia(float mass)
        {
            float r2 = radius * radius, l = length;
            float cyl = l, caps = 4f / 3f * radius;
            float mc = mass * cyl / (cyl + caps), ms = mass - mc;
            Matrix local = Matrix.Identity;
            local.M33 = mc * r2 / 2f + 0.4f * ms * r2;
            local.M11 = local.M22 = mc * (3f * r2 + l * l) / 12f + ms * (0.4f * r2 + l * l / 4f + 3f * l * radius / 8f);
            return Matrix.Transpose(orientation) * local * orientation;
        }

        internal override void AddWireframe(List<Vector3> strip)
        {
            Vector3 u = orientation.Right, v = orientation.Up, e = End;
            AddCircle(strip, position, u, v, radius);
            AddCircle(strip, e, u, v, radius);
            strip.Add(position + u * radius);
            AddCircle(strip, position, orientation.Backward, v, radius);
            AddCircle(strip, e, orientation.Backward, v, radius);
        }
    }

    public class Plane : Primitive
    {
        internal Vector3 normal;
        internal float d;

        // The plane is the points with Dot(normal, x) = d; the solid side is below it.
        public Plane(Vector3 n, float d)
        {
            normal = Vector3.Normalize(n);
            this.d = d;
        }

        internal override Primitive Transformed(Matrix m) { return this; }

        internal override void ApplyTransform(Transform t) { d += Vector3.Dot(normal, t.Position); }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(-1e30f);
            max = new Vector3(1e30f);
        }

        internal override float Distance(Vector3 p, out Vector3 n)
        {
            n = normal;
            return Vector3.Dot(normal, p) - d;
        }

        internal override void AddWireframe(List<Vector3> strip)
        {
            Vector3 u = Vector3.Normalize(Vector3.Cross(normal, System.Math.Abs(normal.X) < 0.9f ? Vector3.Right : Vector3.Up));
            Vector3 v = Vector3.Cross(normal, u), c = normal * d;
            for (int i = -10; i <= 10; i++)
            {
                strip.Add(c + 10f * (i * u + (i % 2 == 0 ? -10 : 10) * v));
                strip.Add(c + 10f * (i * u + (i % 2 == 0 ? 10 : -10) * v));
            }
        }
    }

    public class Heightmap : Primitive
    {
        internal Array2D heights;
        internal float x0, z0, dx, dz;
        float minY = float.MaxValue, maxY = float.MinValue;

        // Node (i, j) lies at x = x0 + (i - (nx - 1) / 2) * dx, z = z0 + (j - (nz - 1) / 2) * dz: the
        // grid is centred on (x0, z0).
        public Heightmap(Array2D heights, float x0, float z0, float dx, float dz)
        {
            this.heights = heights;
            this.x0 = x0;
            this.z0 = z0;
            this.dx = dx;
            this.dz = dz;
            foreach (float h in heights.values)
            {
                minY = System.Math.Min(minY, h);
                maxY = System.Math.Max(maxY, h);
            }
        }

        Vector3 Node(int i, int j)
        {
            return new Vector3(x0 + (i - 0.5f * (heights.Nx - 1)) * dx, heights.values[i, j],
                z0 + (j - 0.5f * (heights.Nz - 1)) * dz);
        }

        // Bilinear height and normal below (x, z); false outside the grid.
        internal bool Height(float x, float z, out float h, out Vector3 normal)
        {
            float fx = (x - x0) / dx + 0.5f * (heights.Nx - 1), fz = (z - z0) / dz + 0.5f * (heights.Nz - 1);
            int i = (int)System.Math.Floor(fx), j = (int)System.Math.Floor(fz);
            h = 0f;
            normal = Vector3.Up;
            if (i < 0 || j < 0 || i >= heights.Nx - 1 || j >= heights.Nz - 1)
                return false;
            float tx = fx - i, tz = fz - j;
            float h00 = heights.values[i, j], h10 = heights.values[i + 1, j];
            float h01 = heights.values[i, j + 1], h11 = heights.values[i + 1, j + 1];
            h = MathHelper.Lerp(MathHelper.Lerp(h00, h10, tx), MathHelper.Lerp(h01, h11, tx), tz);
            float gx = MathHelper.Lerp(h10 - h00, h11 - h01, tz) / dx;
            float gz = MathHelper.Lerp(h01 - h00, h11 - h10, tx) / dz;
            normal = Vector3.Normalize(new Vector3(-gx, 1f, -gz));
            return true;
        }

        internal override Primitive Transformed(Matrix m) { return this; }

        internal override void ApplyTransform(Transform t)
        {
            x0 += t.Position.X;
            z0 += t.Position.Z;
        }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = Node(0, 0);
            max = Node(heights.Nx - 1, heights.Nz - 1);
            min.Y = minY - 1f;
            max.Y = maxY;
        }

        internal override float Distance(Vector3 p, out Vector3 normal)
        {
            float h;
            if (!Height(p.X, p.Z, out h, out normal))
                return float.MaxValue;
            return (p.Y - h) * normal.Y;
        }

        internal override bool RayCast(Vector3 origin, Vector3 dir, float length, out float t, out Vector3 normal)
        {
            float step = 0.25f * System.Math.Min(dx, dz), prev = 0f;
            for (t = 0f; t <= length + step; t += step)
            {
                float u = System.Math.Min(t, length);
                if (Distance(origin + dir * u, out normal) <= 0f)
                {
                    // Halve the last interval a few times to find the crossing.
                    float lo = prev, hi = u;
                    for (int k = 0; k < 8; k++)
                    {
                        float mid = 0.5f * (lo + hi);
                        if (Distance(origin + dir * mid, out normal) <= 0f)
                            hi = mid;
                        else
                            lo = mid;
                    }
                    t = hi;
                    Distance(origin + dir * t, out normal);
                    return true;
                }
                prev = u;
            }
            normal = Vector3.Up;
            return false;
        }

        internal override void AddWireframe(List<Vector3> strip)
        {
            for (int j = 0; j < heights.Nz; j++)
                for (int k = 0; k < heights.Nx; k++)
                    strip.Add(Node(j % 2 == 0 ? k : heights.Nx - 1 - k, j));
        }
    }

    public struct TriangleVertexIndices
    {
        public int I0;
        public int I1;
        public int I2;
    }

    public class TriangleMesh : Primitive
    {
        internal Vector3[] vertices = new Vector3[0];
        internal List<int> triangles = new List<int>();
        Vector3 min, max;
        float cell;
        int gx, gz;
        List<int>[] grid;
        int[] stamp;
        int query;

        public TriangleMesh()
        {
        }

        // Vertices are in world space. Triangles are two-sided; degenerate ones are dropped. The
        // triangles are bucketed in a grid over X and Z (cells at least minCellSize wide).
        public void CreateMesh(List<Vector3> vertices, List<TriangleVertexIndices> tris, int maxTrianglesPerCell, float minCellSize)
        {
            // maxTrianglesPerCell is ignored. Triangles go into a flat X/Z grid whose cell size
            // comes from minCellSize and the mesh's extent. JigLibX's TriangleMesh instead builds
            // an octree from both arguments.
            this.vertices = vertices.ToArray();
            triangles.Clear();
            min = new Vector3(float.MaxValue);
            max = new Vector3(float.MinValue);
            foreach (TriangleVertexIndices t in tris)
            {
                Vector3 a = this.vertices[t.I0], b = this.vertices[t.I1], c = this.vertices[t.I2];
                if (Vector3.Cross(b - a, c - a).LengthSquared() < 1e-12f)
                    continue;
                triangles.Add(t.I0);
                triangles.Add(t.I1);
                triangles.Add(t.I2);
                min = Vector3.Min(min, Vector3.Min(a, Vector3.Min(b, c)));
                max = Vector3.Max(max, Vector3.Max(a, Vector3.Max(b, c)));
            }
            if (triangles.Count == 0)
            {
                min = max = Vector3.Zero;
            }
            cell = System.Math.Max(minCellSize, System.Math.Max(max.X - min.X, max.Z - min.Z) / 64f);
            gx = (int)((max.X - min.X) / cell) + 1;
            gz = (int)((max.Z - min.Z) / cell) + 1;
            grid = new List<int>[gx * gz];
            stamp = new int[triangles.Count / 3];
            for (int n = 0; n < triangles.Count / 3; n++)
            {
                Vector3 a = this.vertices[triangles[3 * n]], b = this.vertices[triangles[3 * n + 1]], c = this.vertices[triangles[3 * n + 2]];
                int i0, j0, i1, j1;
                Cells(Vector3.Min(a, Vector3.Min(b, c)), Vector3.Max(a, Vector3.Max(b, c)), out i0, out j0, out i1, out j1);
                for (int i = i0; i <= i1; i++)
                    for (int j = j0; j <= j1; j++)
                        (grid[i * gz + j] ?? (grid[i * gz + j] = new List<int>())).Add(n);
            }
        }

        void Cells(Vector3 lo, Vector3 hi, out int i0, out int j0, out int i1, out int j1)
        {
            i0 = (int)MathHelper.Clamp((lo.X - min.X) / cell, 0, gx - 1);
            j0 = (int)MathHelper.Clamp((lo.Z - min.Z) / cell, 0, gz - 1);
            i1 = (int)MathHelper.Clamp((hi.X - min.X) / cell, 0, gx - 1);
            j1 = (int)MathHelper.Clamp((hi.Z - min.Z) / cell, 0, gz - 1);
        }

        // The triangles whose bounds meet [lo, hi], by index.
        internal List<int> Query(Vector3 lo, Vector3 hi)
        {
            List<int> found = new List<int>();
            if (triangles.Count == 0 || lo.X > max.X || lo.Y > max.Y || lo.Z > max.Z || hi.X < min.X || hi.Y < min.Y || hi.Z < min.Z)
                return found;
            query++;
            int i0, j0, i1, j1;
            Cells(lo, hi, out i0, out j0, out i1, out j1);
            for (int i = i0; i <= i1; i++)
                for (int j = j0; j <= j1; j++)
                    if (grid[i * gz + j] != null)
                        foreach (int n in grid[i * gz + j])
                        {
                            if (stamp[n] == query)
                                continue;
                            stamp[n] = query;
                            Vector3 a, b, c;
                            GetTriangle(n, out a, out b, out c);
                            Vector3 tlo = Vector3.Min(a, Vector3.Min(b, c)), thi = Vector3.Max(a, Vector3.Max(b, c));
                            if (tlo.X <= hi.X && tlo.Y <= hi.Y && tlo.Z <= hi.Z && thi.X >= lo.X && thi.Y >= lo.Y && thi.Z >= lo.Z)
                                found.Add(n);
                        }
            return found;
        }

        internal void GetTriangle(int n, out Vector3 a, out Vector3 b, out Vector3 c)
        {
            a = vertices[triangles[3 * n]];
            b = vertices[triangles[3 * n + 1]];
            c = vertices[triangles[3 * n + 2]];
        }

        // Unsigned distance to triangle abc; the normal points from the triangle towards p (upwards
        // if p lies on it).
        internal static float TriangleDistance(Vector3 a, Vector3 b, Vector3 c, Vector3 p, out Vector3 normal)
        {
            Vector3 n = Vector3.Normalize(Vector3.Cross(b - a, c - a));
            Vector3 q = p - n * Vector3.Dot(p - a, n);
            if (Vector3.Dot(Vector3.Cross(b - a, q - a), n) < 0 || Vector3.Dot(Vector3.Cross(c - b, q - b), n) < 0
                || Vector3.Dot(Vector3.Cross(a - c, q - c), n) < 0)
            {
                Vector3 q0 = ClosestOnSegment(a, b, p), q1 = ClosestOnSegment(b, c, p), q2 = ClosestOnSegment(c, a, p);
                q = q0;
                if (Vector3.DistanceSquared(p, q1) < Vector3.DistanceSquared(p, q))
                    q = q1;
                if (Vector3.DistanceSquared(p, q2) < Vector3.DistanceSquared(p, q))
                    q = q2;
            }
            Vector3 v = p - q;
            float d = v.Length();
            normal = d > 1e-6f ? v / d : (n.Y < 0 ? -n : n);
            return d;
        }

        internal override Primitive Transformed(Matrix m) { return this; }

        internal override void ApplyTransform(Transform t)
        {
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = Vector3.Transform(vertices[i], t.Orientation) + t.Position;
            List<TriangleVertexIndices> tris = new List<TriangleVertexIndices>();
            for (int i = 0; i < triangles.Count; i += 3)
                tris.Add(new TriangleVertexIndices { I0 = triangles[i], I1 = triangles[i + 1], I2 = triangles[i + 2] });
            CreateMesh(new List<Vector3>(vertices), tris, 4, cell);
        }

        internal override void GetBounds(out Vector3 lo, out Vector3 hi)
        {
            lo = min;
            hi = max;
        }

        internal override float Distance(Vector3 p, out Vector3 normal)
        {
            float best = float.MaxValue;
            normal = Vector3.Up;
            foreach (int n in Query(p - Vector3.One, p + Vector3.One))
            {
                Vector3 a, b, c, tn;
                GetTriangle(n, out a, out b, out c);
                float d = TriangleDistance(a, b, c, p, out tn);
                if (d < best)
                {
                    best = d;
                    normal = tn;
                }
            }
            return best;
        }

        internal override bool RayCast(Vector3 origin, Vector3 dir, float length, out float t, out Vector3 normal)
        {
            Vector3 end = origin + dir * length;
            t = float.MaxValue;
            normal = Vector3.Up;
            foreach (int n in Query(Vector3.Min(origin, end), Vector3.Max(origin, end)))
            {
                Vector3 a, b, c;
                GetTriangle(n, out a, out b, out c);
                Vector3 e1 = b - a, e2 = c - a, pv = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, pv);
                if (System.Math.Abs(det) < 1e-9f)
                    continue;
                Vector3 tv = origin - a, qv = Vector3.Cross(tv, e1);
                float u = Vector3.Dot(tv, pv) / det, v = Vector3.Dot(dir, qv) / det, s = Vector3.Dot(e2, qv) / det;
                if (u < 0 || v < 0 || u + v > 1 || s < 0 || s > length || s >= t)
                    continue;
                t = s;
                normal = Vector3.Normalize(Vector3.Cross(e1, e2));
                if (Vector3.Dot(normal, dir) > 0)
                    normal = -normal;
            }
            return t <= length;
        }

        internal override void AddWireframe(List<Vector3> strip)
        {
            for (int i = 0; i < triangles.Count; i += 3)
            {
                strip.Add(vertices[triangles[i]]);
                strip.Add(vertices[triangles[i + 1]]);
                strip.Add(vertices[triangles[i + 2]]);
                strip.Add(vertices[triangles[i]]);
            }
        }
    }

    public class PrimitiveProperties
    {
        public enum MassDistributionEnum
        {
            /// <summary>
            /// Solid is the only distribution this stub declares.
            /// </summary>
            Solid
        }

        public enum MassTypeEnum
        {
            /// <summary>
            /// Density is the only mass type this stub declares.
            /// </summary>
            Density
        }

        internal float density;

        public PrimitiveProperties(MassDistributionEnum massDistribution, MassTypeEnum massType, float massOrDensity)
        {
            // The massDistribution and massType arguments are ignored, and the number is always
            // taken as a density. In JigLibX, MassTypeEnum can also mean a total mass, and
            // MassDistributionEnum also covers shells. Both change the mass and inertia that
            // CollisionSkin.GetMassProperties returns.
            density = massOrDensity;
        }
    }
}
