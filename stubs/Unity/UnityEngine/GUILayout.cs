// Stand-in for Unity's UnityEngine.GUILayout: records the texts drawn in the OnGUI pass and the GUI.color of each; buttons return true when the host clicked them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static readonly List<string> drawnTexts = new List<string>();
        public static readonly List<Color> drawnColors = new List<Color>();
        static readonly List<string> clicks = new List<string>();

        public static void HostClick(string label) => clicks.Add(label);

        internal static void Reset()
        {
            drawnTexts.Clear();
            drawnColors.Clear();
            clicks.Clear();
        }

        static void Draw(string text)
        {
            drawnTexts.Add(text);
            drawnColors.Add(GUI.color);
        }

        public static void Label(string text, params GUILayoutOption[] options) => Draw(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Draw(text);

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Draw(text);
            // Gives true at most once per HostClick of the same label, matched by text rather than
            // by Unity's control ids.
            return clicks.Remove(text);
        }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        /// <summary>
        /// Returns the given position unchanged, where Unity's scroll view moves it as the user
        /// scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        /// <summary>
        /// Width and ExpandWidth ignore their argument, since nothing is laid out here.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }
}
