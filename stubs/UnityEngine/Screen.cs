// Stand-in for Unity's Screen: a 1080x1920 portrait phone. Its safe area comes from the setting
// SAFE_AREA="X Y W H" (pixels, origin bottom left); unset, it is the whole screen.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;

        public static Rect safeArea
        {
            get
            {
                var s = Environment.GetEnvironmentVariable("SAFE_AREA");
                if (string.IsNullOrWhiteSpace(s)) return new Rect(0, 0, width, height);
                var v = Array.ConvertAll(s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries), f => float.Parse(f, CultureInfo.InvariantCulture));
                return new Rect(v[0], v[1], v[2], v[3]);
            }
        }
    }
}
