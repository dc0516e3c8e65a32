// Stand-in for the Unity engine (not the engine): 2D colliders as axis-aligned boxes and point queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        // Only enabled colliders on active objects take part, as in the physics world.
        public virtual bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        // The point itself when inside, else the nearest point of the box.
        public virtual Vector2 ClosestPoint(Vector2 position)
        {
            if (!isActiveAndEnabled)
            {
                return position;
            }
            Bounds b = bounds;
            return new Vector2(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                var extent = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f);
                return new Bounds(transform.position, extent);
            }
        }
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;

        // Candidates are checked latest-created first, so of overlapping colliders the newest wins.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers)
        {
            List<Component> all = EngineHost.AllComponents;
            for (int i = all.Count - 1; i >= 0; i--)
            {
                if (Hits(all[i], point, layerMask))
                {
                    return (Collider2D)all[i];
                }
            }
            return null;
        }

        private static bool Hits(Component c, Vector2 point, int layerMask)
        {
            return c is Collider2D collider
                && !collider.IsDestroyed
                && (layerMask & (1 << collider.gameObject.layer)) != 0
                && collider.OverlapPoint(point);
        }
    }
}
