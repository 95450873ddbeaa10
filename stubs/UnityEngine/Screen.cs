// Stand-in for Unity's Screen: a 1080x1920 portrait phone whose safe area is the whole screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }
}
