// Stand-in for Unity's UI Image: a sprite shown on the canvas.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
