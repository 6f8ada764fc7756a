// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not on this machine): scenes are the host's builders (EngineHost.RegisterScene).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int index;
        public string name { get { return index >= 0 && index < Engine.scenes.Count ? Engine.scenes[index].Key : null; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return index >= 0 && index == Engine.activeScene; } }
        public bool IsValid() { return index >= 0 && index < Engine.scenes.Count; }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
    }

    // Loads are applied at the next frame boundary (EngineHost.Frame), as Unity does.
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Engine.scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene { index = Engine.activeScene }; }
        /// <summary>
        /// Any index gives a Scene here, valid whenever it is in range, while Unity returns a valid
        /// Scene only if a scene with that build index is loaded.
        /// </summary>
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene { index = buildIndex }; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int i = Engine.SceneIndex(sceneName);
            if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return null; }
            return LoadSceneAsync(i, mode);
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Engine.QueueLoad(sceneBuildIndex, mode == LoadSceneMode.Additive); }
    }
}
