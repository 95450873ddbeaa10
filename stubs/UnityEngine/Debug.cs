// Stand-in for Unity's Debug: each log call writes one line through Player.Print.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Player.Print(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Player.Print("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Player.Print("Error: " + (message?.ToString() ?? "Null"));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
