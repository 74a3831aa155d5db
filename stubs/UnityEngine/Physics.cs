// Stand-in for Unity's 2D physics: Rigidbody2D turns force into velocity and moves its transform
// (no collision response between bodies); Physics2D.Raycast finds circle colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        Vector2 force;

        public void AddForce(Vector2 f) { force += f; }

        /// <summary>One physics step for every body in the scene, with Unity's linear drag.</summary>
        internal static void StepAll(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity = (body.velocity + body.force / body.mass * dt) * (1f / (1f + body.drag * dt));
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>The nearest circle collider on a layer in layerMask that the ray meets within
        /// distance; collider is null when none.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            foreach (CircleCollider2D c in Object.FindObjectsOfType<CircleCollider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float r = c.radius * c.transform.lossyScale;
                Vector2 f = origin - (Vector2)c.transform.position;
                float b = f.x * d.x + f.y * d.y;
                float cc = f.sqrMagnitude - r * r;
                float t;
                if (cc <= 0)
                {
                    t = 0;
                }
                else
                {
                    float disc = b * b - cc;
                    if (disc < 0) continue;
                    t = -b - (float)Math.Sqrt(disc);
                    if (t < 0) continue;
                }
                if (t <= distance && (hit.collider == null || t < hit.distance))
                {
                    hit.collider = c;
                    hit.distance = t;
                }
            }
            return hit;
        }
    }
}
