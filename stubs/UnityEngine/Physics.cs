// Stand-in for the Unity engine: renderers, colliders and a plain 2D physics step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public Vector3 size = new Vector3(1, 1, 0);

        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // A 3D collider: only its bounds are used.
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public Bounds bounds => new Bounds(transform.position, size);
    }

    // An axis-aligned box centred on its object.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal float Top => transform.position.y + size.y / 2;

        // Overlapping a collider whose centre is not above this one's.
        internal bool LandsOn(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return b.y <= a.y && Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && a.y - b.y < (size.y + other.size.y) / 2 - 1e-4f;
        }
    }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        const float Gravity = -9.81f, Mass = 1f;

        public Vector2 velocity;
        public bool isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode) => velocity = velocity + force / Mass;

        // Kept only: nothing rotates.
        public void AddTorque(float torque, ForceMode2D mode) { }

        // Each body falls and moves by its velocity; one whose enabled collider then overlaps
        // another below it is put on top of it, its vertical speed reversed at a third, or set to
        // 0 when it lands slower than 0.5 per s. A body found inside another (put higher than it
        // stood) leaves at the speed that lifts it that far.
        internal static void Step(List<GameObject> active)
        {
            var colliders = active.Select(go => go.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            foreach (var go in active)
            {
                var body = go.GetComponent<Rigidbody2D>();
                if (body == null || body.isKinematic) continue;
                float startY = go.transform.position.y;
                body.velocity.y += Gravity * Time.deltaTime;
                go.transform.position = go.transform.position + (Vector3)(body.velocity * Time.deltaTime);

                var own = go.GetComponent<Collider2D>();
                if (own == null || !own.enabled) continue;
                var under = colliders.Where(c => c != own && c.enabled && own.LandsOn(c)).ToList();
                if (under.Count == 0) continue;
                var p = go.transform.position;
                float y = under.Max(c => c.Top) + own.size.y / 2;
                go.transform.position = new Vector3(p.x, y, p.z);
                if (y - startY > 0.01f) body.velocity.y = (float)Math.Sqrt(2 * -Gravity * (y - startY));
                else body.velocity.y = Math.Abs(body.velocity.y) < 0.5f ? 0 : -body.velocity.y / 3;
            }
        }
    }
}
