// Stand-in for the Unity engine (not the engine itself): 2D bodies that move by their velocity
// each frame (no gravity, no collisions), circle colliders and the overlap query.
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

        /// <summary>
        /// An impulse on a body of mass 1 adds the force to the velocity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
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
