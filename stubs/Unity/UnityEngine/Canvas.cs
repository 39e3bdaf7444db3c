// Stand-in for Unity's UnityEngine.Canvas: stored render settings; rootCanvas is the outermost canvas above it.
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
        public RenderMode renderMode;

        public Canvas rootCanvas => GetComponentsInParent<Canvas>(true).Last();
    }
}
