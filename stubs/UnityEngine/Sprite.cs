// Stand-in for Unity's Sprite: a named image with its pixel rect (100 pixels per unit).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Rect rect { get; internal set; }
        public float pixelsPerUnit => 100;

        public static Sprite Create(string name, int width, int height) =>
            new Sprite { name = name, rect = new Rect(0, 0, width, height) };
    }
}
