// Stand-in for UnityEngine's 2D physics (Unity engine): Rigidbody2D motion, box colliders, trigger messages, OverlapCircleAll, Raycast and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        // Linear drag as set in the inspector (mass is 1).
        public float drag;
        Vector2 force;
        // The part of velocity that a NavMeshAgent2D walks: forces and drag leave it alone.
        internal Vector2 walk;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
            else
            {
                this.force += force;
            }
        }

        internal void Step(float dt)
        {
            Vector2 own = (Vector3)velocity - walk;
            own += (force + new Vector2(0, -9.81f * gravityScale)) * dt;
            velocity = own * (1 / (1 + dt * drag)) + walk;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        // Turned off since the last step: its contacts are left, and entered anew once it is back.
        internal bool wasOff;

        void OnDisable()
        {
            wasOff = true;
        }

        // The Rigidbody2D on this object or a parent.
        internal Rigidbody2D attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody2D>(); }
        }

        // World centre and half extents of the axis-aligned box around the shape.
        internal virtual void Box(out Vector2 centre, out Vector2 half)
        {
            centre = transform.TransformPoint(offset);
            half = Vector2.zero;
        }

        protected void Box(Vector2 size, out Vector2 centre, out Vector2 half)
        {
            centre = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            Vector3 r = transform.rotation * Vector3.right;
            float hx = Math.Abs(size.x * s.x) / 2;
            float hy = Math.Abs(size.y * s.y) / 2;
            float cos = Math.Abs(r.x);
            float sin = Math.Abs(r.y);
            half = new Vector2(cos * hx + sin * hy, sin * hx + cos * hy);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void Box(out Vector2 centre, out Vector2 half)
        {
            Box(size, out centre, out half);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        // Trigger pairs touching after the last step.
        internal static List<Collider2D[]> contacts = new List<Collider2D[]>();

        static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                Collider2D c = (Collider2D)o;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                Vector2 centre, half;
                // A rotated box is tested here as the axis-aligned box around it, so it can be
                // found a little farther out than it would be in Unity. The same holds in Raycast
                // and in the trigger checks of Step.
                c.Box(out centre, out half);
                float dx = Math.Max(Math.Abs(point.x - centre.x) - half.x, 0);
                float dy = Math.Max(Math.Abs(point.y - centre.y) - half.y, 0);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // The nearest collider along the ray; one holding the origin is hit at distance 0.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Vector2 centre, half;
                c.Box(out centre, out half);
                float near = 0;
                float far = distance;
                if (Slab(origin.x - centre.x, dir.x, half.x, ref near, ref far) && Slab(origin.y - centre.y, dir.y, half.y, ref near, ref far)
                    && (hit.collider == null || near < hit.distance))
                {
                    hit.collider = c;
                    hit.distance = near;
                    hit.point = origin + dir * near;
                }
            }
            return hit;
        }

        // Narrows [near, far] to where the ray is within the box on one axis.
        static bool Slab(float start, float dir, float half, ref float near, ref float far)
        {
            if (dir == 0)
            {
                return Math.Abs(start) <= half;
            }
            float t1 = (-half - start) / dir;
            float t2 = (half - start) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        // One fixed step: bodies move, then trigger messages for pairs that touch.
        internal static void Step(float dt)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody2D)))
            {
                ((Rigidbody2D)o).Step(dt);
            }
            // Every layer is taken here, so the layer collision matrix is not applied and
            // colliders on any two layers can trigger each other, unlike in Unity.
            List<Collider2D> all = Colliders(-1);
            int n = all.Count;
            Rigidbody2D[] bodies = new Rigidbody2D[n];
            Vector2[] centres = new Vector2[n];
            Vector2[] halves = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = all[i].attachedRigidbody;
                all[i].Box(out centres[i], out halves[i]);
            }
            // Pairs with a trigger and a rigidbody, not on the same body, whose boxes overlap.
            List<Collider2D[]> now = new List<Collider2D[]>();
            // Pairs of two solid colliders are never looked at, so bodies pass through each other
            // and no OnCollisionEnter2D, OnCollisionStay2D or OnCollisionExit2D is sent. Unity
            // pushes such bodies apart and sends those messages.
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if ((all[i].isTrigger || all[j].isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j]
                        && Math.Abs(centres[i].x - centres[j].x) < halves[i].x + halves[j].x
                        && Math.Abs(centres[i].y - centres[j].y) < halves[i].y + halves[j].y)
                    {
                        now.Add(new Collider2D[] { all[i], all[j] });
                    }
                }
            }
            List<Collider2D[]> before = contacts;
            contacts = now;
            bool[] stay = new bool[now.Count];
            for (int k = 0; k < now.Count; k++)
            {
                stay[k] = Find(before, now[k]) && !now[k][0].wasOff && !now[k][1].wasOff;
            }
            foreach (Collider2D c in all)
            {
                c.wasOff = false;
            }
            for (int k = 0; k < now.Count; k++)
            {
                if (!stay[k] && Find(before, now[k]))
                {
                    Send(now[k], "OnTriggerExit2D");
                }
                Send(now[k], stay[k] ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (Collider2D[] pair in before)
            {
                if (!Find(now, pair))
                {
                    Send(pair, "OnTriggerExit2D");
                }
            }
        }

        static bool Find(List<Collider2D[]> list, Collider2D[] pair)
        {
            foreach (Collider2D[] p in list)
            {
                if (ReferenceEquals(p[0], pair[0]) && ReferenceEquals(p[1], pair[1]))
                {
                    return true;
                }
            }
            return false;
        }

        // To the MonoBehaviours of each collider's object and of its rigidbody's object, disabled ones too.
        static void Send(Collider2D[] pair, string message)
        {
            for (int i = 0; i < 2; i++)
            {
                Collider2D self = pair[i];
                Collider2D other = pair[1 - i];
                Rigidbody2D body = self.attachedRigidbody;
                SendTo(self.gameObject, message, other);
                if (body != null && body.gameObject != self.gameObject)
                {
                    SendTo(body.gameObject, message, other);
                }
            }
        }

        static void SendTo(GameObject go, string message, Collider2D other)
        {
            if (!go || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && c)
                {
                    Host.Message((MonoBehaviour)c, message, other);
                }
            }
        }
    }
}
