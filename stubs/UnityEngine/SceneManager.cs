// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the builders the host registers with Engine.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>
        /// Unity always has an active scene, but here a default Scene whose name is null is
        /// returned until SetActive is first called.
        /// </summary>
        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            if (!Engine.IsRegistered(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.pendingScene = sceneName;
        }

        internal static void SetActive(string sceneName)
        {
            active = new Scene { name = sceneName };
        }

        internal static void RaiseUnloaded(Scene scene)
        {
            sceneUnloaded?.Invoke(scene);
        }

        internal static void RaiseLoaded()
        {
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
