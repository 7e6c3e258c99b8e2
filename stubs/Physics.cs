// Stand-in for the Unity engine (stubs/): not Unity's physics. Bodies are moved by their velocity
// and damped by drag; colliders that start to overlap get trigger or collision enter messages.
// No gravity, no bouncing, no blocking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;

        // Mass 1: the force acts for one fixed step.
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 offset;

        // The body on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal Vector2 Center => transform.TransformPoint(offset);
        internal abstract Vector2 Half { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                return new Vector2(r, r);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Half extents ignore rotation, so boxes stay axis-aligned in the overlap test, unlike
        /// Unity, where box colliders turn with their transform.
        /// </summary>
        internal override Vector2 Half => new Vector2(Mathf.Abs(size.x * transform.lossyScale.x) / 2, Mathf.Abs(size.y * transform.lossyScale.y) / 2);
    }

    static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                rb.velocity = rb.velocity * (1 / (1 + dt * rb.drag));
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var shapes = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled)
                .Select(c => (c, body: c.attachedRigidbody, center: c.Center, half: c.Half)).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<((Collider2D c, Rigidbody2D body), (Collider2D c, Rigidbody2D body))>();
            for (int i = 0; i < shapes.Length; i++)
            {
                for (int j = i + 1; j < shapes.Length; j++)
                {
                    var a = shapes[i];
                    var b = shapes[j];
                    if (a.body == b.body || !Overlap(a.c, a.center, a.half, b.c, b.center, b.half)) continue;
                    now.Add((a.c, b.c));
                    if (!touching.Contains((a.c, b.c))) entered.Add(((a.c, a.body), (b.c, b.body)));
                }
            }
            touching = now;
            // Only enter messages are sent in this stub; Unity also sends stay and exit messages,
            // which never arrive here.
            foreach (var (a, b) in entered)
            {
                if (a.c.isTrigger || b.c.isTrigger)
                {
                    Tell(a, "OnTriggerEnter2D", b.c);
                    Tell(b, "OnTriggerEnter2D", a.c);
                }
                else
                {
                    Tell(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.c.gameObject });
                    Tell(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.c.gameObject });
                }
            }
        }

        static bool Overlap(Collider2D a, Vector2 ca, Vector2 ha, Collider2D b, Vector2 cb, Vector2 hb)
        {
            Vector2 d = cb - ca;
            if (a is BoxCollider2D && b is BoxCollider2D) return Mathf.Abs(d.x) < ha.x + hb.x && Mathf.Abs(d.y) < ha.y + hb.y;
            if (a is CircleCollider2D && b is CircleCollider2D) return d.magnitude < ha.x + hb.x;
            if (a is CircleCollider2D) return Overlap(b, cb, hb, a, ca, ha);
            // a is the box: the circle's distance to the box's nearest point
            var nearest = new Vector2(Math.Clamp(d.x, -ha.x, ha.x) - d.x, Math.Clamp(d.y, -ha.y, ha.y) - d.y);
            return nearest.magnitude < hb.x;
        }

        // To the collider's object and, where that differs, to its body's object too.
        static void Tell((Collider2D c, Rigidbody2D body) side, string message, object arg)
        {
            Send(side.c.gameObject, message, arg);
            if (side.body && side.body.gameObject != side.c.gameObject) Send(side.body.gameObject, message, arg);
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Host.Call(b, message, arg);
        }
    }
}
