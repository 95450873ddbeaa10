// Stand-in for Unity's Quaternion: rotations about z only (2D), kept as a z angle in degrees.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        internal float angle;

        internal Quaternion(float zAngle) { angle = zAngle; }

        public static Quaternion Euler(float x, float y, float z) => new Quaternion(z);

        public Vector3 eulerAngles => new Vector3(0, 0, Mathf.Repeat(angle, 360));

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float r = q.angle * Mathf.Deg2Rad, c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}
