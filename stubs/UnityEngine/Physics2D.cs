// A stand-in for Unity's engine: 2D physics with axis-aligned boxes, rays, falling bodies, landing and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(Engine.layers, layerName); }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract void Bounds(out Vector2 min, out Vector2 max);
    }

    //A box at its object's world position, scaled by the absolute scale; rotation is ignored
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 center;

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 middle = transform.position + Vector3.Scale(s, center);
            Vector2 half = new Vector2(Mathf.Abs(s.x) * size.x, Mathf.Abs(s.y) * size.y) * 0.5f;
            min = middle - half;
            max = middle + half;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        internal Vector2 force;
        internal bool resting;

        /// <summary>
        /// The force is applied as an acceleration with no mass, so every body acts as if it had
        /// mass 1. Unity divides the force by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) { this.force += force; }
    }

    public static class Physics2D
    {
        static bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            ignored = new bool[32, 32];
            touching.Clear();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, direction.normalized, distance, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            return Cast(start, end - start, 1f, layerMask);
        }

        static Collider2D[] Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
        }

        static bool Ignores(Collider2D a, Collider2D b)
        {
            return ignored[a.gameObject.layer, b.gameObject.layer];
        }

        //The nearest collider in the mask that origin + direction * t meets for t up to distance; one it starts in is met at once
        static RaycastHit2D Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            foreach (Collider2D c in Colliders())
            {
                Vector2 min, max;
                c.Bounds(out min, out max);
                float enter = 0f, exit = distance;
                if ((layerMask & (1 << c.gameObject.layer)) != 0
                    && Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)
                    && Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit))
                {
                    distance = enter;
                    hit.collider = c;
                    hit.point = origin + direction * enter;
                }
            }
            return hit;
        }

        //Narrows [enter, exit] to where the ray lies between min and max along one axis
        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (d == 0f)
                return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        //Moves the bodies, lands the solid ones that come down on solid colliders without a body, then sends trigger messages
        internal static void Step()
        {
            Collider2D[] colliders = Colliders();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += body.force * Time.deltaTime;
                    body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                }
                body.force = Vector2.zero;
                Collider2D box = body.collider2D;
                bool solid = !body.isKinematic && colliders.Contains(box) && !box.isTrigger;
                Vector2 min, max;
                if (solid)
                    box.Bounds(out min, out max);
                else
                    min = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                // Solid bodies only ever land on body-less colliders below them. Nothing pushes
                // them out sideways or upward, and bodies never block each other, unlike Unity's
                // solver, which also stops bodies against walls, ceilings and other bodies.
                if (!solid || body.velocity.y > 0f || !Land(body, box, min.y, colliders))
                    body.resting = false;
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            Vector2[] mins = new Vector2[colliders.Length], maxs = new Vector2[colliders.Length];
            for (int i = 0; i < colliders.Length; i++)
                colliders[i].Bounds(out mins[i], out maxs[i]);
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Here any pair that includes a trigger raises messages, even when neither
                    // object has a Rigidbody2D; Unity sends trigger messages only when at least
                    // one of the two has one.
                    if ((a.isTrigger || b.isTrigger) && !Ignores(a, b)
                        && mins[i].x < maxs[j].x && mins[j].x < maxs[i].x && mins[i].y < maxs[j].y && mins[j].y < maxs[i].y)
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            // Only enter and exit are sent here; Unity also sends OnTriggerStay2D on each step
            // that a pair keeps touching.
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToArray())
                Send("OnTriggerEnter2D", a, b);
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToArray())
                Send("OnTriggerExit2D", a, b);
            touching = now;
        }

        //Sets the body on the highest top that it came down onto; it stops falling, and stops altogether if it was in the air
        static bool Land(Rigidbody2D body, Collider2D box, float bottomBefore, Collider2D[] colliders)
        {
            Vector2 min, max, groundMin, groundMax;
            box.Bounds(out min, out max);
            float top = float.NegativeInfinity;
            foreach (Collider2D ground in colliders)
            {
                ground.Bounds(out groundMin, out groundMax);
                if (!ground.isTrigger && ground.rigidbody2D == null && !Ignores(box, ground)
                    && groundMax.y <= bottomBefore + 0.01f && groundMax.y >= min.y && groundMin.x < max.x && min.x < groundMax.x)
                    top = Math.Max(top, groundMax.y);
            }
            if (float.IsNegativeInfinity(top))
                return false;
            body.transform.position += new Vector3(0f, top - min.y, 0f);
            body.velocity = body.resting ? new Vector2(body.velocity.x, 0f) : Vector2.zero;
            body.resting = true;
            return true;
        }

        static void Send(string message, Collider2D a, Collider2D b)
        {
            Engine.Send(a.gameObject, message, true, b);
            Engine.Send(b.gameObject, message, true, a);
        }
    }
}
