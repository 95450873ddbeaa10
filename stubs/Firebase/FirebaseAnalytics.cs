// Stand-in for Firebase Analytics: each event is printed as one line, "Analytics: <event> key=value ...".
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Player.Print("Analytics: " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
    }
}
