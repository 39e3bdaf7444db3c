// Stand-in for Unity's UnityEngine.GUIStyle and GUIStyleState: stored style values.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public bool richText;

        public GUIStyle() { }

        /// <summary>
        /// Copies only background and richText; Unity copies every style setting.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { background = other.normal.background };
            richText = other.richText;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }
}
