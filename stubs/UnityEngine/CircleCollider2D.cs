// Stand-in for Unity's CircleCollider2D: radius scaled by the larger of the object's world scales.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            var c = Center; float r = WorldRadius;
            min = c - Vector2.one * r;
            max = c + Vector2.one * r;
        }

        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
    }
}
