// Stand-in for UnityEngine's physics simulation step (Unity engine, not available here): move bodies, push them out of solid colliders, send trigger/collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        class Contact
        {
            public Collider a, b;
            public bool trigger;
            public Vector3 point, normal; // normal points from b towards a
        }

        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        static bool IsSolidBlocker(Collider self, Rigidbody selfBody, Collider other)
        {
            if (other == self || other.isTrigger || !Live(other)) return false;
            if (other is CharacterController && self is CharacterController) return true;
            Rigidbody ob = other.attachedRigidbody;
            if (selfBody != null && (object)ob == (object)selfBody) return false;
            if ((object)other.gameObject == (object)self.gameObject) return false;
            if (Ignored(self, other)) return false;
            return true;
        }

        // CharacterController: the summed push out of solid colliders, with which sides were touched.
        internal static bool PushOut(Collider self, WorldShape shape, out Vector3 push, out CollisionFlags flags)
        {
            push = Vector3.zero; flags = CollisionFlags.None;
            Rigidbody body = self.attachedRigidbody;
            Bounds sb = shape.Aabb();
            bool any = false;
            // Overlap is measured only at the given shape, with no sweep, unlike Unity's
            // CharacterController.Move, which sweeps the capsule along the motion.
            foreach (Collider c in Snapshot())
            {
                if (!IsSolidBlocker(self, body, c)) continue;
                WorldShape cs = c.WorldShape();
                if (!sb.Intersects(cs.Aabb())) continue;
                Vector3 dir; float depth;
                if (!WorldShape.Penetration(shape.Moved(push), cs, out dir, out depth)) continue;
                if (depth < 1E-5f) continue;
                push += dir * depth;
                any = true;
                if (dir.y > 0.7f) flags |= CollisionFlags.Below;
                else if (dir.y < -0.7f) flags |= CollisionFlags.Above;
                else flags |= CollisionFlags.Sides;
            }
            return any;
        }

        // Per-step view of the live colliders (shapes computed once).
        static List<Collider> live = new List<Collider>();
        static WorldShape[] shapes = new WorldShape[0];
        static Bounds[] boxes = new Bounds[0];
        static Rigidbody[] rbs = new Rigidbody[0];
        static bool[] dyn = new bool[0];

        static void Gather()
        {
            live = new List<Collider>();
            foreach (Collider c in Snapshot()) if (Live(c)) live.Add(c);
            int n = live.Count;
            shapes = new WorldShape[n]; boxes = new Bounds[n]; rbs = new Rigidbody[n]; dyn = new bool[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = live[i].WorldShape(); boxes[i] = shapes[i].Aabb();
                rbs[i] = live[i].attachedRigidbody;
                if (rbs[i] != null && !rbs[i].detectCollisions) rbs[i] = null;
                dyn[i] = rbs[i] != null || live[i] is CharacterController;
            }
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            Prune();
            // 1. bodies move, then dynamic ones are pushed out of solid static/kinematic colliders
            List<Rigidbody> moving = new List<Rigidbody>();
            foreach (Rigidbody b in new List<Rigidbody>(bodies))
            {
                if (!LiveBody(b)) continue;
                // Bodies move here with no sweep and no contact solver, and only overlaps left
                // after the move are resolved. A fast body can therefore pass through a thin
                // collider in one step, whatever collisionDetectionMode says, unlike Unity.
                b.Integrate(dt);
                if (!b.isKinematic && b.detectCollisions) moving.Add(b);
            }
            Gather();
            // Only static and kinematic colliders push a body out, so two non-kinematic bodies can
            // overlap and stay overlapped, while Unity's solver separates them.
            foreach (Rigidbody b in moving) if (!IsDestroyed(b)) Depenetrate(b);
            // 2. contacts
            int n = live.Count;
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < n; i++)
            {
                if (!dyn[i]) continue;
                for (int j = 0; j < n; j++)
                {
                    if (i == j || (dyn[j] && j < i)) continue;
                    Collider a = live[i], c = live[j];
                    if (rbs[i] != null && (object)rbs[i] == (object)rbs[j]) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    if (Ignored(a, c)) continue;
                    bool trigger = a.isTrigger || c.isTrigger;
                    if (!trigger)
                    {
                        // collision messages need a non-kinematic rigidbody on one side
                        bool dynA = rbs[i] != null && !rbs[i].isKinematic, dynB = rbs[j] != null && !rbs[j].isKinematic;
                        if (!dynA && !dynB) continue;
                    }
                    if (!WorldShape.Overlap(shapes[i], shapes[j])) continue;
                    Contact k = new Contact();
                    k.a = a; k.b = c; k.trigger = trigger;
                    // Each pair gives a single contact point with separation 0, taken on b nearest
                    // to a's centre, where Unity reports the contact points its solver finds.
                    k.point = shapes[j].ClosestPoint(shapes[i].center);
                    Vector3 nn = shapes[i].center - k.point;
                    k.normal = nn.sqrMagnitude > 1E-10f ? nn.normalized : Vector3.up;
                    now[PairKey(a, c)] = k;
                }
            }
            // 3. messages, gathered first so handlers can change the scene
            List<KeyValuePair<string, Contact>> events = new List<KeyValuePair<string, Contact>>();
            foreach (KeyValuePair<long, Contact> kv in now)
                events.Add(new KeyValuePair<string, Contact>(contacts.ContainsKey(kv.Key) ? "Stay" : "Enter", kv.Value));
            foreach (KeyValuePair<long, Contact> kv in contacts)
                if (!now.ContainsKey(kv.Key)) events.Add(new KeyValuePair<string, Contact>("Exit", kv.Value));
            contacts = now;
            foreach (KeyValuePair<string, Contact> e in events) Dispatch(e.Key, e.Value);
        }

        // Trigger messages carry the other Collider; collision messages a Collision describing the other side.
        static void Dispatch(string phase, Contact k)
        {
            if (k.trigger)
            {
                Send(k.a, "OnTrigger" + phase, k.b);
                Send(k.b, "OnTrigger" + phase, k.a);
            }
            else
            {
                Rigidbody ra = IsDestroyed(k.a) ? null : k.a.attachedRigidbody, rb = IsDestroyed(k.b) ? null : k.b.attachedRigidbody;
                Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                Collision toA = new Collision(k.b, new[] { new ContactPoint(k.point, k.normal, k.a, k.b, 0f) }, va - vb);
                Collision toB = new Collision(k.a, new[] { new ContactPoint(k.point, -k.normal, k.b, k.a, 0f) }, vb - va);
                Send(k.a, "OnCollision" + phase, toA);
                Send(k.b, "OnCollision" + phase, toB);
            }
        }

        static void Send(Collider to, string message, object arg)
        {
            if (IsDestroyed(to)) return;
            GameObject go = to.gameObject;
            if (IsDestroyed(go)) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && !IsDestroyed(rb.gameObject) && (object)rb.gameObject != (object)go)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // A dynamic body is pushed out of solid static/kinematic colliders and loses the velocity into them.
        static void Depenetrate(Rigidbody b)
        {
            List<int> own = new List<int>();
            for (int i = 0; i < live.Count; i++) if ((object)rbs[i] == (object)b && !live[i].isTrigger) own.Add(i);
            foreach (int si in own)
            {
                Collider self = live[si];
                for (int iter = 0; iter < 3; iter++)
                {
                    WorldShape s = shapes[si]; Bounds sb = boxes[si];
                    Vector3 total = Vector3.zero; bool any = false;
                    for (int j = 0; j < live.Count; j++)
                    {
                        if (j == si || live[j].isTrigger || (object)rbs[j] == (object)b) continue;
                        if (rbs[j] != null && !rbs[j].isKinematic) continue;
                        if (!sb.Intersects(boxes[j]) || !IsSolidBlocker(self, b, live[j])) continue;
                        Vector3 dir; float depth;
                        if (!WorldShape.Penetration(s.Moved(total), shapes[j], out dir, out depth) || depth < 1E-4f) continue;
                        total += dir * depth; any = true;
                        // Only the velocity going into the surface is removed, with no bounce or
                        // friction, unlike Unity, which applies the colliders' physic materials.
                        b.Blocked(dir);
                    }
                    if (!any) break;
                    b.transform.position += total;
                    foreach (int k in own) { shapes[k] = live[k].WorldShape(); boxes[k] = shapes[k].Aabb(); }
                }
            }
        }
    }
}
