// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a handle to a loaded (host-built) scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle) => this.handle = handle;

        public string name => SceneManager.loaded.TryGetValue(handle, out var n) ? n : null;
        public bool isLoaded => SceneManager.loaded.ContainsKey(handle);

        /// <summary>
        /// An unloaded handle gives an empty array here; Unity throws.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return EngineLoop.objects.Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }
}
