// Stand-in for Unity's UnityEngine.SceneManagement: one scene, rebuilt by the build action given to Engine.LoadScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Reloads the scene: at the end of the frame every object is destroyed and the remembered build runs again.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestSceneReload();
        public static Scene GetActiveScene() => new Scene { name = "Main" };
    }
}

namespace UnityEngine.Assertions.Must { }
