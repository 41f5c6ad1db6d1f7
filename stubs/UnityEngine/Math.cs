// Stand-in for the Unity engine, which can't run here: Unity's vector and rotation math
// (left-handed, y up, Euler angles in degrees applied Z, then X, then Y) and its Random.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public Quaternion normalized
        {
            get
            {
                var length = MathF.Sqrt(x * x + y * y + z * z + w * w);
                return length < 1e-6f ? identity : new Quaternion(x / length, y / length, z / length, w / length);
            }
        }

        public static Quaternion Euler(Vector3 euler) =>
            AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, new Vector3(1, 0, 0)) * AngleAxis(euler.z, Vector3.forward);

        static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            var half = degrees * MathF.PI / 360;
            var s = MathF.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var t = 2 * Vector3.Cross(axis, v);
            return v + q.w * t + Vector3.Cross(axis, t);
        }

        // The rotation whose forward is the given direction and whose up leans to world up.
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            if (f.magnitude == 0)
                return identity;
            var r = Vector3.Cross(Vector3.up, f).normalized;
            if (r.magnitude == 0)
                r = new Vector3(1, 0, 0);
            var u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z, s;
            if (trace > 0)
            {
                s = MathF.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z)
            {
                s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            var dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa = 1 - t, wb = t;
            if (dot < 0.9995f)
            {
                var angle = MathF.Acos(dot);
                wa = MathF.Sin(wa * angle) / MathF.Sin(angle);
                wb = MathF.Sin(wb * angle) / MathF.Sin(angle);
            }
            return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w).normalized;
        }
    }

    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        // The upper bound is left out for whole numbers and kept for floats.
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? Source.Next(minInclusive, maxExclusive) : minInclusive;
        /// <summary>
        /// NextDouble stays below 1, so the maximum itself never comes back here, while Unity's
        /// float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)Source.NextDouble() * (maxInclusive - minInclusive);
    }
}
