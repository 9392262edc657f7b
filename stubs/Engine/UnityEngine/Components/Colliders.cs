// Stand-in for Unity's colliders, Collision and ContactPoint: plain holders; no physics runs, so nothing ever collides.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The collider's extent in its own space.
        internal virtual Vector3 LocalSize => Vector3.zero;

        /// <summary>An axis-aligned box around the object's position, the local size taken through its transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = transform.TransformVector(LocalSize);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        internal override Vector3 LocalSize => Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalSize => Vector3.one * (2f * radius);
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; } = Array.Empty<ContactPoint>();
    }

    public struct ContactPoint
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }
}
