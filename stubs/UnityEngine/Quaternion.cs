// Stand-in for Unity's Quaternion: rotations about z only (2D), kept as a z angle in degrees.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        internal float angle;

        internal Quaternion(float zAngle) { angle = zAngle; }

        public static Quaternion identity => new Quaternion(0);
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(z);
        public static Quaternion Euler(Vector3 e) => new Quaternion(e.z);

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, Mathf.Repeat(angle, 360));
            set => angle = value.z;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.angle + b.angle);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float r = q.angle * Mathf.Deg2Rad, c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public override string ToString() => "Euler(0, 0, " + eulerAngles.z.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ")";
    }
}
