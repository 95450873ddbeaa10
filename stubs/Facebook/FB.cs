// Stand-in for the Facebook SDK's FB: initialises at once and prints each call as "Facebook: ...".
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            Player.Print("Facebook: Init");
            onInitComplete();
        }

        public static void ActivateApp() => Player.Print("Facebook: ActivateApp");

        public static void LogAppEvent(string logEvent) => Player.Print("Facebook: LogAppEvent " + logEvent);
    }
}
