// Stand-in for the Unity engine, so that the game's scripts run outside it: 2D bodies moved by
// their velocity, box colliders and rays. No gravity and no collision solving: the host reports
// contacts (Engine.Contact).
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        private Vector2 _force;
        private float _torque;

        public Vector2 position => transform.position;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force;
            else
                _force += force;
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                angularVelocity += torque;
            else
                _torque += torque;
        }

        // One physics step for a body of mass 1: forces, then drag, then the move.
        internal void Step(float dt)
        {
            if (simulated)
            {
                velocity = (velocity + _force * dt) / (1 + drag * dt);
                angularVelocity = (angularVelocity + _torque * dt) / (1 + angularDrag * dt);
                transform.position = transform.position + (Vector3)(velocity * dt);
                transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
            }
            _force = Vector2.zero;
            _torque = 0;
        }
    }

    // A box of the given size around its transform's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        public Vector2 ClosestPoint(Vector2 point)
        {
            Vector2 c = transform.position;
            return new Vector2(Mathf.Clamp(point.x, c.x - size.x / 2, c.x + size.x / 2), Mathf.Clamp(point.y, c.y - size.y / 2, c.y + size.y / 2));
        }

        // How far along the ray the box starts, 0 when the ray starts inside, infinity when missed.
        internal float Cross(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 c = transform.position;
            float near = 0, far = distance;
            for (int i = 0; i < 2; i++)
            {
                float low = c[i] - size[i] / 2, high = c[i] + size[i] / 2;
                if (direction[i] == 0)
                {
                    if (origin[i] < low || origin[i] > high)
                        return float.PositiveInfinity;
                    continue;
                }
                float a = (low - origin[i]) / direction[i], b = (high - origin[i]) / direction[i];
                near = System.Math.Max(near, System.Math.Min(a, b));
                far = System.Math.Min(far, System.Math.Max(a, b));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }

    public class CapsuleCollider2D : Collider2D { }

    public class WheelJoint2D : Behaviour { }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Every layer but 2, Ignore Raycast.
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The nearest box on the mask that the ray crosses within its distance.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = default;
            float nearest = float.PositiveInfinity;
            Vector2 d = direction.normalized;
            foreach (Collider2D box in Engine.objects.SelectMany(g => g.GetComponents<Collider2D>()))
            {
                float t = (layerMask & (1 << box.gameObject.layer)) == 0 ? nearest : box.Cross(origin, d, distance);
                if (t < nearest)
                {
                    nearest = t;
                    hit = new RaycastHit2D { point = origin + d * t, collider = box };
                }
            }
            return hit;
        }
    }
}
