// Stand-in for Unity's 2D physics: bodies moved at each fixed step; a moving circle collider bounces off box colliders
// without losing speed (OnCollisionEnter2D to both objects) or passes a trigger (OnTriggerEnter2D to both).
// Boxes are axis-aligned, circles do not meet circles: enough for balls, blocks and walls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        // ForceMode2D.Force: the force acts over one fixed step.
        public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt)
        {
            var boxes = new List<BoxCollider2D>();
            var bodies = new List<(Rigidbody2D, CircleCollider2D)>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is BoxCollider2D box && box.enabled) boxes.Add(box);
                    else if (c is Rigidbody2D body && go.GetComponent<CircleCollider2D>() is CircleCollider2D circle && circle.enabled) bodies.Add((body, circle));
                }
            }
            var stillTouching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var (body, circle) in bodies)
            {
                Transform t = body.transform;
                float radius = circle.radius * Mathf.Abs(t.lossyScale.x);
                float distance = body.velocity.magnitude * dt;
                int steps = Mathf.Max(1, Mathf.CeilToInt(distance / Mathf.Max(1e-3f, radius * 0.5f)));
                for (int s = 0; s < steps && body.gameObject.activeInHierarchy; s++)
                {
                    t.position = (Vector2)t.position + body.velocity * (dt / steps);
                    foreach (BoxCollider2D box in boxes)
                    {
                        if (!box.gameObject.activeInHierarchy || !body.gameObject.activeInHierarchy) continue;
                        Vector2 center = (Vector2)t.position + circle.offset;
                        if (!Overlap(box, center, radius, out Vector2 normal, out float depth)) continue;
                        var pair = (circle as Collider2D, box as Collider2D);
                        stillTouching.Add(pair);
                        if (circle.isTrigger || box.isTrigger)
                        {
                            if (touching.Add(pair)) { Send(circle, box, "OnTriggerEnter2D", box); Send(box, circle, "OnTriggerEnter2D", circle); }
                            continue;
                        }
                        t.position = (Vector2)t.position + normal * depth;
                        float into = Vector2.Dot(body.velocity, normal);
                        if (into < 0) body.velocity -= normal * (2 * into);
                        if (touching.Add(pair))
                        {
                            Send(circle, box, "OnCollisionEnter2D", new Collision2D { collider = box });
                            Send(box, circle, "OnCollisionEnter2D", new Collision2D { collider = circle });
                        }
                    }
                }
            }
            touching.IntersectWith(stillTouching);
        }

        static void Send(Collider2D to, Collider2D other, string message, object arg)
        {
            if (to.gameObject.activeInHierarchy) to.gameObject.SendMessage(message, arg);
        }

        // Circle against an axis-aligned box in world space: the push-out normal and depth.
        static bool Overlap(BoxCollider2D box, Vector2 center, float radius, out Vector2 normal, out float depth)
        {
            Transform bt = box.transform;
            Vector3 scale = bt.lossyScale;
            Vector2 c = bt.TransformPoint(box.offset);
            float hx = Mathf.Abs(box.size.x * scale.x) / 2, hy = Mathf.Abs(box.size.y * scale.y) / 2;
            Vector2 d = center - c;
            Vector2 closest = new Vector2(Mathf.Clamp(d.x, -hx, hx), Mathf.Clamp(d.y, -hy, hy));
            Vector2 away = d - closest;
            float dist = away.magnitude;
            normal = Vector2.zero;
            depth = 0;
            if (dist > radius || (dist == 0 && (Mathf.Abs(d.x) > hx || Mathf.Abs(d.y) > hy))) return false;
            if (dist > 1e-4f) { normal = away / dist; depth = radius - dist; return true; }
            // The centre is inside the box: leave by the nearest side.
            float px = hx - Mathf.Abs(d.x), py = hy - Mathf.Abs(d.y);
            if (px < py) { normal = new Vector2(d.x < 0 ? -1 : 1, 0); depth = px + radius; }
            else { normal = new Vector2(0, d.y < 0 ? -1 : 1); depth = py + radius; }
            return true;
        }
    }
}
