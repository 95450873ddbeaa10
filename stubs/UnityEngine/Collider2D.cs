// Stand-in for Unity's Collider2D: base of the 2D colliders; a collider belongs to the nearest Rigidbody2D on it or a parent.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        static int nextId;
        internal readonly int id = ++nextId;

        public Vector2 offset;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.p)
                {
                    var rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get { GetAabb(out var min, out var max); return new Bounds((min + max) / 2, max - min); }
        }

        internal bool Usable => isEnabled && !destroyed && !go.destroyed && go.activeInHierarchy && !go.IsPrefab;
        internal Vector2 Center => transform.TransformPoint(offset);
        internal abstract void GetAabb(out Vector2 min, out Vector2 max);
        internal abstract bool Contains(Vector2 p);
    }
}
