// Stand-in for Unity's SpriteRenderer: sprite, color, size and bounds (sprite pixels / 100 times the world scale).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        Vector2? drawSize;

        public Vector2 size
        {
            get => drawSize ?? (sprite == null ? Vector2.zero : sprite.rect.size / sprite.pixelsPerUnit);
            set => drawSize = value;
        }

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var sz = size;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(sz.x * s.x), Mathf.Abs(sz.y * s.y), 0));
            }
        }
    }
}
