// Stand-in for Unity's SceneManager: LoadScene runs the builder registered with Player.RegisterScene at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
