// Stand-in for Unity's Collision2D and ContactPoint2D: what a contact message tells a script about the other collider.
namespace UnityEngine
{
    public struct ContactPoint2D { }

    public class Collision2D
    {
        internal Collider2D collider;

        public GameObject gameObject
        {
            get { var rb = collider.attachedRigidbody; return rb != null ? rb.gameObject : collider.gameObject; }
        }
    }
}
