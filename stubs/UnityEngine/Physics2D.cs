// Stand-in for Unity's 2D physics: bodies moved at each fixed step; a moving circle collider bounces off box colliders
// without losing speed (OnCollisionEnter2D to both objects) or passes a trigger (OnTriggerEnter2D to both).
// Boxes are axis-aligned, circles do not meet circles: enough for balls, blocks and walls. The layers that do not
// meet are set as the project's settings set them (IgnoreLayerCollision).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only bodies that carry a circle collider move here, and only by their velocity: no gravity,
    /// drag or rotation. Unity's default body is pulled down by gravity and moves without any
    /// collider.
    /// </summary>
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
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        internal static void Simulate(float dt)
        {
            var boxes = new List<BoxCollider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is BoxCollider2D box && box.enabled) boxes.Add(box);
                    else if (c is Rigidbody2D body) bodies.Add(body);
                }
            }
            var stillTouching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in bodies)
            {
                Transform t = body.transform;
                CircleCollider2D[] circles = body.GetComponentsInChildren<CircleCollider2D>();
                if (circles.Length == 0) continue;
                float distance = body.velocity.magnitude * dt;
                int steps = Mathf.Max(1, Mathf.CeilToInt(distance / Mathf.Max(1e-3f, circles[0].radius * Mathf.Abs(t.lossyScale.x) * 0.5f)));
                for (int s = 0; s < steps && body.gameObject.activeInHierarchy; s++)
                {
                    t.position = (Vector2)t.position + body.velocity * (dt / steps);
                    foreach (CircleCollider2D circle in circles)
                    foreach (BoxCollider2D box in boxes)
                    {
                        if (!box.gameObject.activeInHierarchy || !circle.gameObject.activeInHierarchy || !circle.enabled) continue;
                        if (ignored.Contains((circle.gameObject.layer, box.gameObject.layer))) continue;
                        float radius = circle.radius * Mathf.Abs(circle.transform.lossyScale.x);
                        Vector2 center = circle.transform.position;
                        if (!Overlap(box, center, radius, out Vector2 normal, out float depth)) continue;
                        var pair = (circle as Collider2D, box as Collider2D);
                        stillTouching.Add(pair);
                        if (circle.isTrigger || box.isTrigger)
                        {
                            if (touching.Add(pair)) { Send(circle, body, "OnTriggerEnter2D", box); Send(box, null, "OnTriggerEnter2D", circle); }
                            continue;
                        }
                        t.position = (Vector2)t.position + normal * depth;
                        float into = Vector2.Dot(body.velocity, normal);
                        // The velocity is mirrored in full at each hit, whatever the material. In
                        // Unity the bounce depends on the physics material's bounciness.
                        if (into < 0) body.velocity -= normal * (2 * into);
                        if (touching.Add(pair))
                        {
                            Send(circle, body, "OnCollisionEnter2D", new Collision2D { collider = box });
                            Send(box, null, "OnCollisionEnter2D", new Collision2D { collider = circle });
                        }
                    }
                }
            }
            // Pairs that stop touching are just dropped, and no OnCollisionExit2D or
            // OnTriggerExit2D is sent, unlike in Unity.
            touching.IntersectWith(stillTouching);
        }

        // To the collider's object, and to its body's object when that is another one.
        static void Send(Collider2D to, Rigidbody2D body, string message, object arg)
        {
            if (to.gameObject.activeInHierarchy) to.gameObject.SendMessage(message, arg);
            if (body != null && body.gameObject != to.gameObject && body.gameObject.activeInHierarchy) body.gameObject.SendMessage(message, arg);
        }

        // Circle against an axis-aligned box in world space: the push-out normal and depth.
        static bool Overlap(BoxCollider2D box, Vector2 center, float radius, out Vector2 normal, out float depth)
        {
            Transform bt = box.transform;
            Vector3 scale = bt.lossyScale;
            Vector2 c = bt.position;
            // The box's rotation is ignored, while Unity's box turns with its transform.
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
