// Stand-in for Unity's Rigidbody2D: moves its object each fixed step (velocity, gravity, torque, drag, constraints); no collision response.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints2D constraints;
        float torque;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        // Moment of inertia of mass 1 from this body's colliders (as Box2D: mass spread over their areas), about the body's position.
        float inertia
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
                return area > 0 && sum > 0 ? sum / area : 0.5f;
            }
        }

        public void AddTorque(float t)
        {
            if (!isKinematic) torque += t;
        }

        // 'position' and 'angle' are the world pose before this step: a moving parent body does not carry this one.
        internal void Step(float dt, Vector3 position, float angle)
        {
            if (!isKinematic)
            {
                transform.rotation = Quaternion.Euler(0, 0, angle);
                transform.position = position;
                velocity += Physics2D.gravity * gravityScale * dt;
                if (torque != 0) angularVelocity += torque / inertia * dt * Mathf.Rad2Deg;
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
