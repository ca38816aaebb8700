// Stand-in for the Unity engine (not the engine itself): 2D bodies that move by their velocity
// each frame, slowed by their drag, and are pushed back out along x where they overlap another
// body (no gravity, no other collisions), circle colliders and the overlap query.
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic, Kinematic, Static
    }

    public enum ForceMode2D
    {
        Force, Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float drag;

        /// <summary>
        /// An impulse on a body of mass 1 adds the force to the velocity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
        }

        /// <summary>
        /// A non-static body moves by its velocity; a Dynamic one is slowed by its drag first.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity = velocity * (1 / (1 + drag * deltaTime));
            }
            if (bodyType != RigidbodyType2D.Static)
            {
                transform.position += (Vector3)velocity * deltaTime;
            }
        }

        /// <summary>
        /// A Dynamic body whose collider overlaps the other body's is moved back out along x to
        /// touching distance and stops moving towards it.
        /// </summary>
        internal void MoveOutOf(Rigidbody2D other)
        {
            Collider2D own = GetComponent<Collider2D>();
            Collider2D others = other.GetComponent<Collider2D>();
            if (bodyType != RigidbodyType2D.Dynamic || other == this || own == null || others == null)
            {
                return;
            }
            Vector3 at = transform.position;
            Vector3 from = other.transform.position;
            float touching = own.Reach + others.Reach;
            if (Vector2.Distance(at, from) >= touching)
            {
                return;
            }
            float side = at.x < from.x ? -1 : 1;
            float dy = at.y - from.y;
            transform.position = new Vector3(from.x + side * (float)System.Math.Sqrt(touching * touching - dy * dy), at.y, at.z);
            if (velocity.x * side < 0)
            {
                velocity = new Vector2(0, velocity.y);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual float Reach { get { return 0; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius;

        internal override float Reach { get { return radius; } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The colliders on active objects of a layer in the mask whose circle touches the query
        /// circle.
        /// </summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int found = 0;
            foreach (Collider2D collider in PlayerLoop.AllObjects().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0).SelectMany(go => go.components.OfType<Collider2D>()))
            {
                if (found < results.Length && Vector2.Distance(point, collider.transform.position) <= radius + collider.Reach)
                {
                    results[found++] = collider;
                }
            }
            return found;
        }
    }
}
