// Stand-in for Unity's 2D physics: world-space shapes (only boxes turn with their object), trigger enter messages, simple bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CapsuleDirection2D
    {
        Vertical,
        Horizontal
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public struct ContactFilter2D
    {
    }

    // A shape is an axis-aligned box (min..max) grown by a radius: boxes, circles and capsules.
    // A box may be turned by angle (radians) about its centre.
    internal struct Shape
    {
        public Vector2 min;
        public Vector2 max;
        public float radius;
        public float angle;

        public static Shape Box(Vector2 center, Vector2 size)
        {
            Vector2 half = new Vector2(MathF.Abs(size.x) / 2, MathF.Abs(size.y) / 2);
            return new Shape { min = center - half, max = center + half };
        }

        public static Shape Capsule(Vector2 center, Vector2 size, CapsuleDirection2D direction)
        {
            float w = MathF.Abs(size.x);
            float h = MathF.Abs(size.y);
            float r = direction == CapsuleDirection2D.Vertical ? w / 2 : h / 2;
            Vector2 core = direction == CapsuleDirection2D.Vertical
                ? new Vector2(0, MathF.Max(h - w, 0))
                : new Vector2(MathF.Max(w - h, 0), 0);
            Shape shape = Box(center, core);
            shape.radius = r;
            return shape;
        }

        public Vector2 ClampToCore(Vector2 p)
        {
            return new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
        }

        public bool Overlaps(Shape other)
        {
            if (angle != 0 || other.angle != 0)
            {
                return angle != 0 ? OverlapsTurned(other) : other.OverlapsTurned(this);
            }
            float dx = MathF.Max(0, MathF.Max(other.min.x - max.x, min.x - other.max.x));
            float dy = MathF.Max(0, MathF.Max(other.min.y - max.y, min.y - other.max.y));
            float r = radius + other.radius;
            return dx * dx + dy * dy <= r * r;
        }

        // The other shape counts as a circle round its centre, seen in this box's own frame.
        private bool OverlapsTurned(Shape other)
        {
            Vector2 center = (min + max) * 0.5f;
            Vector2 d = (other.min + other.max) * 0.5f - center;
            float cos = MathF.Cos(-angle);
            float sin = MathF.Sin(-angle);
            Vector2 local = new Vector2(d.x * cos - d.y * sin, d.x * sin + d.y * cos);
            Shape circle = new Shape { min = local, max = local, radius = (other.max - other.min).magnitude / 2 + other.radius };
            return new Shape { min = min - center, max = max - center, radius = radius }.Overlaps(circle);
        }
    }

    public static class Physics2D
    {
        private static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return OverlapAll(new Shape { min = point, max = point, radius = radius });
        }

        /// <summary>
        /// The angle argument is ignored, so the capsule stays axis-aligned; Unity turns it by that
        /// angle in degrees.
        /// </summary>
        public static Collider2D[] OverlapCapsuleAll(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle)
        {
            return OverlapAll(Shape.Capsule(point, size, direction));
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            return OverlapAll(Shape.Box((pointA + pointB) * 0.5f, pointA - pointB));
        }

        /// <summary>
        /// Left empty here, since WorldShape reads the transform at every query and step; in Unity
        /// this pushes pending transform changes into the physics world.
        /// </summary>
        public static void SyncTransforms()
        {
        }

        private static Collider2D[] OverlapAll(Shape shape)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D collider in ActiveColliders())
            {
                if (collider.WorldShape().Overlaps(shape))
                {
                    hits.Add(collider);
                }
            }
            return hits.ToArray();
        }

        internal static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }

        internal static void FixedStep(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    body.Integrate(dt);
                }
            }

            List<Collider2D> colliders = ActiveColliders();
            Shape[] shapes = colliders.ConvertAll(c => c.WorldShape()).ToArray();
            List<(Collider2D, Collider2D)> now = new List<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    // Any overlapping pair with a trigger on different GameObjects counts with no
                    // Rigidbody2D needed, whereas Unity requires at least one body; only
                    // OnTriggerEnter2D is ever sent, never Stay or Exit, and solid colliders never
                    // collide.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && shapes[i].Overlaps(shapes[j]))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            touching = now;

            foreach ((Collider2D a, Collider2D b) in entered)
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b);
                b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Shape shape = WorldShape();
            Vector2 core = shape.ClampToCore(position);
            Vector2 away = position - core;
            if (away.sqrMagnitude <= shape.radius * shape.radius)
            {
                return position;
            }
            return core + away.normalized * shape.radius;
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            Shape shape = WorldShape();
            int count = 0;
            foreach (Collider2D collider in Physics2D.ActiveColliders())
            {
                // The contact filter is ignored and every active collider on another GameObject
                // counts; Unity applies the filter's layer, depth and trigger settings.
                if (count < results.Length && collider.gameObject != gameObject && collider.WorldShape().Overlaps(shape))
                {
                    results[count++] = collider;
                }
            }
            return count;
        }

        internal Shape WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = transform.position + transform.rotation * new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
            return LocalShape(center, new Vector2(scale.x, scale.y));
        }

        internal abstract Shape LocalShape(Vector2 center, Vector2 scale);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Shape LocalShape(Vector2 center, Vector2 scale)
        {
            Shape shape = Shape.Box(center, new Vector2(size.x * scale.x, size.y * scale.y));
            shape.angle = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
            return shape;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape LocalShape(Vector2 center, Vector2 scale)
        {
            float r = radius * MathF.Max(MathF.Abs(scale.x), MathF.Abs(scale.y));
            return new Shape { min = center, max = center, radius = r };
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1);
        public CapsuleDirection2D direction { get; set; }

        internal override Shape LocalShape(Vector2 center, Vector2 scale)
        {
            return Shape.Capsule(center, new Vector2(size.x * scale.x, size.y * scale.y), direction);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        /// <summary>
        /// The polygon is reduced to its axis-aligned bounding box, not turned with the object,
        /// instead of Unity's exact outline.
        /// </summary>
        internal override Shape LocalShape(Vector2 center, Vector2 scale)
        {
            if (points.Length == 0)
            {
                return new Shape { min = center, max = center };
            }
            Vector2 min = points[0];
            Vector2 max = points[0];
            foreach (Vector2 p in points)
            {
                min = new Vector2(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y));
                max = new Vector2(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y));
            }
            Vector2 mid = (min + max) * 0.5f;
            return Shape.Box(center + new Vector2(mid.x * scale.x, mid.y * scale.y), new Vector2((max.x - min.x) * scale.x, (max.y - min.y) * scale.y));
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float gravityScale { get; set; } = 1;
        public Vector2 velocity { get; set; }

        [NonSerialized]
        private Vector2 force;
        [NonSerialized]
        private Vector2? movePosition;

        /// <summary>
        /// Read-only here; Unity's Rigidbody2D.position can also be set.
        /// </summary>
        public Vector2 position
        {
            get { return transform.position; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force * (1 / mass);
            }
            else
            {
                this.force += force;
            }
        }

        public void MovePosition(Vector2 position)
        {
            movePosition = position;
        }

        /// <summary>
        /// No gravity is ever added, whatever gravityScale holds, while Unity adds gravity times
        /// gravityScale each step.
        /// </summary>
        internal void Integrate(float dt)
        {
            velocity += force * (dt / mass);
            force = new Vector2();
            velocity *= 1 / (1 + drag * dt);
            Vector2 target = movePosition ?? position + velocity * dt;
            movePosition = null;
            transform.position = new Vector3(target.x, target.y, transform.position.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        /// <summary>
        /// Mass counts as 1 and velocity changes at once; FixedStep only moves Rigidbody2D, so this
        /// velocity never moves the object, unlike Unity.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }
}
