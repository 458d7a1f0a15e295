// Stand-in for Unity's UnityEngine.SceneManagement: one scene, rebuilt by the build action given to Engine.LoadScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => true;
        public bool IsValid() => true;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Reloads the scene: at the end of the frame every object (but DontDestroyOnLoad ones) is destroyed and the remembered build runs again.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestSceneReload();
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestSceneReload();
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestSceneReload();
        public static Scene GetActiveScene() => new Scene { name = "Main", buildIndex = 0 };
        public static int sceneCount => 1;
    }
}

namespace UnityEngine.Assertions.Must { }
