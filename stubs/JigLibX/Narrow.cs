// Stand-in for the narrow phase of the customised JigLibX physics library's collision system:
// contact points between pairs of world-space primitives.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JigLibX.Geometry;

namespace JigLibX.Collision
{
    internal static class Narrow
    {
        // Shapes closer than this count as touching.
        internal const float Margin = 0.05f;

        // Adds the contacts of a (body 0) against b (body 1); normals point towards a.
        internal static void Collide(Primitive a, Primitive b, List<Contact> list)
        {
            Vector3 s0, s1;
            float r;
            TriangleMesh mesh = b as TriangleMesh;
            if (Round(a, out s0, out s1, out r))
            {
                if (mesh == null)
                {
                    RoundVs(s0, s1, r, b.Distance, list);
                    return;
                }
                Vector3 lo, hi;
                a.GetBounds(out lo, out hi);
                foreach (int n in mesh.Query(lo - new Vector3(Margin), hi + new Vector3(Margin)))
                {
                    Vector3 ta, tb, tc;
                    mesh.GetTriangle(n, out ta, out tb, out tc);
                    RoundVs(s0, s1, r, (Vector3 p, out Vector3 normal) => TriangleMesh.TriangleDistance(ta, tb, tc, p, out normal), list);
                }
            }
            else if (Round(b, out s0, out s1, out r))
            {
                int start = list.Count;
                RoundVs(s0, s1, r, a.Distance, list);
                for (int i = start; i < list.Count; i++)
                    list[i].Normal = -list[i].Normal;
            }
            else if (a is Box && b is Box)
            {
                Vector3[] axes = ((Box)a).Axes, other = ((Box)b).Axes;
                Sat(((Box)a).Corners(), ((Box)b).Corners(), new Vector3[] { axes[0], axes[1], axes[2], other[0], other[1], other[2] },
                    axes, other, a.Distance, b.Distance, list);
            }
            else if (a is Box && mesh != null)
            {
                Vector3 lo, hi;
                a.GetBounds(out lo, out hi);
                Vector3[] axes = ((Box)a).Axes, corners = ((Box)a).Corners();
                foreach (int n in mesh.Query(lo - new Vector3(Margin), hi + new Vector3(Margin)))
                {
                    Vector3 ta, tb, tc;
                    mesh.GetTriangle(n, out ta, out tb, out tc);
                    Vector3[] faces = new Vector3[] { axes[0], axes[1], axes[2], Vector3.Cross(tb - ta, tc - ta) };
                    Sat(corners, new Vector3[] { ta, tb, tc }, faces, axes, new Vector3[] { tb - ta, tc - tb, ta - tc }, a.Distance,
                        (Vector3 p, out Vector3 normal) => TriangleMesh.TriangleDistance(ta, tb, tc, p, out normal), list);
                }
            }
            else if (a is Box)
            {
                // Against a plane or heightmap: the corners.
                foreach (Vector3 c in ((Box)a).Corners())
                {
                    Vector3 n;
                    float d = b.Distance(c, out n);
                    if (d < Margin)
                        list.Add(new Contact(c, n, -d));
                }
            }
        }

        // Spheres and capsules as a segment with a radius.
        static bool Round(Primitive p, out Vector3 s0, out Vector3 s1, out float r)
        {
            Sphere sphere = p as Sphere;
            Capsule capsule = p as Capsule;
            s0 = s1 = Vector3.Zero;
            r = 0f;
            if (sphere != null)
            {
                s0 = s1 = sphere.position;
                r = sphere.radius;
            }
            else if (capsule != null)
            {
                s0 = capsule.position;
                s1 = capsule.End;
                r = capsule.radius;
            }
            return sphere != null || capsule != null;
        }

        // Tests the segment's ends and the point of the segment nearest the other shape.
        static void RoundVs(Vector3 s0, Vector3 s1, float r, DistanceFunc dist, List<Contact> list)
        {
            AddRound(s0, r, dist, list);
            if (s0 == s1)
                return;
            AddRound(s1, r, dist, list);
            Vector3 m = 0.5f * (s0 + s1), n;
            for (int i = 0; i < 6; i++)
            {
                float d = dist(m, out n);
                if (d == float.MaxValue)
                    return;
                m = Primitive.ClosestOnSegment(s0, s1, m - n * d);
            }
            float near = 0.01f * r * r;
            if (Vector3.DistanceSquared(m, s0) > near && Vector3.DistanceSquared(m, s1) > near)
                AddRound(m, r, dist, list);
        }

        static void AddRound(Vector3 c, float r, DistanceFunc dist, List<Contact> list)
        {
            Vector3 n;
            float d = dist(c, out n);
            if (d < r + Margin)
                list.Add(new Contact(c - n * r, n, r - d));
        }

        static void Project(Vector3[] v, Vector3 axis, out float lo, out float hi)
        {
            lo = float.MaxValue;
            hi = float.MinValue;
            foreach (Vector3 p in v)
            {
                float d = Vector3.Dot(p, axis);
                lo = System.Math.Min(lo, d);
                hi = System.Math.Max(hi, d);
            }
        }

        // Separating axes between two convex point sets: the face normals and the edge cross
        // products. The least overlap gives the normal; the contacts are the vertices of each shape
        // that lie in or near the other.
        static void Sat(Vector3[] va, Vector3[] vb, Vector3[] faces, Vector3[] edgesA, Vector3[] edgesB,
            DistanceFunc distA, DistanceFunc distB, List<Contact> list)
        {
            float best = float.MaxValue, depth = 0f;
            Vector3 normal = Vector3.Up;
            int count = faces.Length + edgesA.Length * edgesB.Length;
            for (int k = 0; k < count; k++)
            {
                int e = k - faces.Length;
                Vector3 axis = e < 0 ? faces[k] : Vector3.Cross(edgesA[e / edgesB.Length], edgesB[e % edgesB.Length]);
                float len = axis.Length();
                if (len < 1e-4f)
                    continue;
                axis /= len;
                float a0, a1, b0, b1;
                Project(va, axis, out a0, out a1);
                Project(vb, axis, out b0, out b1);
                float up = b1 - a0, down = a1 - b0, o = System.Math.Min(up, down);
                if (o < -Margin)
                    return;
                // Edge axes must be clearly better to win, which keeps face contacts steady.
                float score = e < 0 ? o : o * 1.05f + 0.01f;
                if (score < best)
                {
                    best = score;
                    depth = o;
                    normal = up < down ? axis : -axis;
                }
            }
            float maxB, minA, lo, hi;
            Project(vb, normal, out lo, out maxB);
            Project(va, normal, out minA, out hi);
            int start = list.Count;
            Vector3 n;
            foreach (Vector3 v in va)
            {
                float d = maxB - Vector3.Dot(v, normal);
                if (d > -Margin && distB(v, out n) < Margin + System.Math.Max(d, 0f))
                    list.Add(new Contact(v, normal, System.Math.Min(d, depth)));
            }
            foreach (Vector3 w in vb)
            {
                float d = Vector3.Dot(w, normal) - minA;
                if (d > -Margin && distA(w, out n) < Margin + System.Math.Max(d, 0f))
                    list.Add(new Contact(w, normal, System.Math.Min(d, depth)));
            }
            if (list.Count == start)
            {
                // Edge against edge: one point between the deepest vertices.
                Vector3 pa = va[0], pb = vb[0];
                foreach (Vector3 v in va)
                    if (Vector3.Dot(v, normal) < Vector3.Dot(pa, normal))
                        pa = v;
                foreach (Vector3 w in vb)
                    if (Vector3.Dot(w, normal) > Vector3.Dot(pb, normal))
                        pb = w;
                list.Add(new Contact(0.5f * (pa + pb), normal, depth));
            }
        }
    }
}
