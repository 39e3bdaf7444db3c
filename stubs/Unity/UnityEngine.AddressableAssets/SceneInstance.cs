// Stand-in for Addressables' SceneInstance: the scene a LoadSceneAsync loaded.
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}
