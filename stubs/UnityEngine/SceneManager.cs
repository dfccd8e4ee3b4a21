// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the layouts Assets/Scenes/<name>.json. LoadScene takes effect
// at the end of the current frame; LoadSceneAsync reports progress 0.9 after a frame, then loads.
using System.IO;
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        public static void LoadScene(string sceneName)
        {
            if (Exists(sceneName)) Engine.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Exists(sceneName)) return null;
            var op = new AsyncOperation { sceneName = sceneName };
            Engine.sceneLoads.Add(op);
            return op;
        }

        static bool Exists(string sceneName)
        {
            if (File.Exists(Path.Combine(Engine.ScenesRoot, sceneName + ".json"))) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }
    }
}
