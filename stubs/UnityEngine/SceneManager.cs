// Stand-in for UnityEngine's SceneManager, Scene and AsyncOperation (Unity engine): scene loads that the host's builders carry out.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // Raised after a load, once the new scene's Awake and OnEnable have run.
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Loaded()
        {
            if (sceneLoaded != null)
            {
                sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.activeScene };
        }

        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }

        // Progress reaches 0.9 within two frames; the scene loads at the end of a frame once activation is allowed.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Host.loads.Add(op);
            return op;
        }
    }
}
