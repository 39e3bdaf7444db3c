// Stand-in for Unity's UnityEngine.GUI: the skin and colour IMGUI code reads and sets.
namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
    }
}
