// Stand-in for UnityEngine.AsyncOperation (Unity engine): a scene loading in the background (SceneManager.LoadSceneAsync).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int frames;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
