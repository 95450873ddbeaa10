// Stand-in for Easy Mobile's RuntimeManager: initialises the plug-in.
namespace EasyMobile
{
    public static class RuntimeManager
    {
        static bool initialized;

        public static bool IsInitialized() => initialized;

        public static void Init() => initialized = true;
    }
}
