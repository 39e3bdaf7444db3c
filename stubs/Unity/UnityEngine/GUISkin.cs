// Stand-in for Unity's UnityEngine.GUISkin: the default IMGUI styles.
namespace UnityEngine
{
    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }
}
