// Stand-in for Unity's BoxCollider2D: an axis-aligned box (rotation ignored) of size times the world scale.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            var s = transform.lossyScale;
            var half = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2;
            var c = Center;
            min = c - half;
            max = c + half;
        }

        internal override bool Contains(Vector2 p)
        {
            GetAabb(out var min, out var max);
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }
}
