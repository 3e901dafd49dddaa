// Stand-in for UnityEngine.SceneManagement: scenes are the builders the host registered (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        /// <summary>Single: destroys the loaded scenes' objects (not those kept with DontDestroyOnLoad), then builds the
        /// scene; Additive: builds it beside them. Inside a frame it takes effect at the frame's end, else at once.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName, mode); }
    }
}
