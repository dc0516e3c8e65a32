// Stand-in for the Unity engine (not the engine): Renderer and SpriteRenderer (state and bounds, nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }

        // The sprite's local bounds (pivot offset included, mirrored by flipX), scaled by lossyScale, at the position.
        public Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 offset = local.center;
                if (flipX)
                {
                    offset.x = -offset.x;
                }
                Vector3 size = Vector3.Scale(local.size, scale);
                size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
                return new Bounds(transform.position + Vector3.Scale(offset, scale), size);
            }
        }
    }
}
