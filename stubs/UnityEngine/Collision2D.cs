// Stand-in for Unity's Collision2D and ContactPoint2D: what a contact message tells a script about the other collider.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
        public Collider2D collider;
        public Collider2D otherCollider;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public Rigidbody2D otherRigidbody => otherCollider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts { get; internal set; }
        public int contactCount => contacts.Length;

        public int GetContacts(ContactPoint2D[] array)
        {
            int n = System.Math.Min(array.Length, contacts.Length);
            System.Array.Copy(contacts, array, n);
            return n;
        }
    }
}
