// Stand-in for the Unity engine: UnityEngine.Vector3 and Quaternion, with the members this project uses.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get => new Vector3(0f, 0f, 0f); }
        public static Vector3 one { get => new Vector3(1f, 1f, 1f); }
        public static Vector3 forward { get => new Vector3(0f, 0f, 1f); }

        public float sqrMagnitude { get => x * x + y * y + z * z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get => new Quaternion(0f, 0f, 0f, 1f); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Turns the point by this rotation.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            float cos = Math.Clamp(w, -1f, 1f);
            float sin = MathF.Sqrt(1f - cos * cos);
            angle = Degrees(2f * MathF.Acos(cos));
            axis = sin < 0.0001f ? new Vector3(1f, 0f, 0f) : new Vector3(x / sin, y / sin, z / sin);
        }

        // Degrees about x, y and z, in Unity's order (z first, then x, then y), each in [0, 360).
        public Vector3 eulerAngles
        {
            // This stub only reads the angles, unlike Unity, whose eulerAngles can also be set to
            // change the rotation.
            get => new Vector3(
                Degrees(MathF.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
                Degrees(MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
                Degrees(MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));
        }

        private static float Degrees(float radians)
        {
            float degrees = radians * 180f / MathF.PI;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }
}
