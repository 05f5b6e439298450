// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene (Unity engine): one loaded scene, built by the host's registered builder.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
        public static Scene GetSceneAt(int index) => GetActiveScene();

        // Inside a frame the switch happens at the frame's end, as Unity does it before the next frame.
        public static void LoadScene(string sceneName)
        {
            if (Engine.inFrame) Engine.pendingScene = sceneName;
            else Engine.Load(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.loading = new AsyncOperation { scene = sceneName };
    }
}
