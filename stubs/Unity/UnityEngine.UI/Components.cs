// Stand-in for UnityEngine.UI's GraphicRaycaster and CanvasScaler (enabled flag only) and LayoutRebuilder (layout is a renderer concern: no-op).
namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour { }

    public class CanvasScaler : MonoBehaviour { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
