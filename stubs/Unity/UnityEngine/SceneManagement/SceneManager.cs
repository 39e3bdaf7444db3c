// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are built by host-registered builders (no scene files).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal const int dontDestroyHandle = -1, assetHandle = -2;
        internal static readonly Dictionary<int, string> loaded = new Dictionary<int, string> { [dontDestroyHandle] = "DontDestroyOnLoad" };
        static readonly List<string> buildOrder = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static int activeHandle, buildingHandle, nextHandle;

        internal static int creationHandle
        {
            get
            {
                if (buildingHandle != 0) return buildingHandle;
                if (activeHandle == 0) activeHandle = Open("Untitled");
                return activeHandle;
            }
        }

        public static void RegisterSceneBuilder(string sceneName, Action builder)
        {
            if (!buildOrder.Contains(sceneName)) buildOrder.Add(sceneName);
            builders[sceneName] = builder;
        }

        public static Scene GetActiveScene() => new Scene(creationHandle);

        /// <summary>
        /// Loads at once, inside the call; Unity's LoadScene completes on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(buildOrder[sceneBuildIndex], mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            EngineLoop.Post(() =>
            {
                Load(sceneName, mode);
                operation.Complete();
            });
            return operation;
        }

        static int Open(string name)
        {
            loaded[++nextHandle] = name;
            return nextHandle;
        }

        // Single mode destroys every root object outside DontDestroyOnLoad; the builder's objects wake up (Awake/OnEnable) after it returns, as a scene file's would.
        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.objects.Where(g => g.transform.parent == null && g.sceneHandle > 0).ToArray())
                    Object.DestroyImmediate(go);
                foreach (var handle in loaded.Keys.Where(h => h != dontDestroyHandle).ToArray()) loaded.Remove(handle);
            }
            var scene = new Scene(Open(sceneName));
            if (mode == LoadSceneMode.Single) activeHandle = scene.handle;
            buildingHandle = scene.handle;
            EngineLoop.suspended++;
            try
            {
                // A name with no builder still opens an empty scene and, in Single mode, clears
                // the old ones; Unity refuses a scene missing from the build and keeps the current
                // one.
                if (builders.TryGetValue(sceneName, out var builder)) builder();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineLoop.suspended--;
                buildingHandle = 0;
            }
            foreach (var root in scene.GetRootGameObjects()) GameObject.Activate(root);
        }

        internal static void Reset()
        {
            loaded.Clear();
            loaded[dontDestroyHandle] = "DontDestroyOnLoad";
            activeHandle = buildingHandle = 0;
        }
    }
}
