// Stand-in for Unity's Collider2D: base of the 2D colliders; a collider belongs to the nearest Rigidbody2D on it or a parent.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        static int nextId;
        internal readonly int id = ++nextId;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal bool Usable => isEnabled && !destroyed && go.activeInHierarchy && !go.IsPrefab;
        internal Vector2 Center => transform.position;
        internal abstract void GetAabb(out Vector2 min, out Vector2 max);
        internal abstract bool Contains(Vector2 p);
    }
}
