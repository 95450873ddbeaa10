// Stand-in for Unity's Rigidbody2D: moves its object each fixed step (velocity, gravity, torque, drag, constraints); no collision response.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        float torque;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        // Moment of inertia from this body's colliders (as Box2D: mass spread over their areas), about the body's position.
        public float inertia
        {
            get
            {
                float area = 0, sum = 0;
                var pos = (Vector2)transform.position;
                foreach (var c in GetComponentsInChildren<Collider2D>())
                {
                    if (!c.isEnabled || c.attachedRigidbody != this) continue;
                    float a, k, d2 = (c.Center - pos).sqrMagnitude;
                    if (c is CircleCollider2D cc) { float r = cc.WorldRadius; a = Mathf.PI * r * r; k = r * r / 2; }
                    else { c.GetAabb(out var min, out var max); var s = max - min; a = s.x * s.y; k = s.sqrMagnitude / 12; }
                    area += a;
                    sum += a * (k + d2);
                }
                return area > 0 && sum > 0 ? mass * sum / area : mass * 0.5f;
            }
        }

        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg;
            else torque += t;
        }

        internal void Step(float dt, Vector3 position, float angle)
        {
            if (!isKinematic) transform.rotation = Quaternion.Euler(0, 0, angle);
            if (!isKinematic) transform.position = position;
            if (!isKinematic)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
                if (torque != 0) angularVelocity += torque / inertia * dt * Mathf.Rad2Deg;
                velocity *= 1 / (1 + dt * drag);
                angularVelocity *= 1 / (1 + dt * angularDrag);
            }
            torque = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            if (freezeRotation) angularVelocity = 0;
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0, 0, transform.WorldAngle + angularVelocity * dt);
        }
    }
}
