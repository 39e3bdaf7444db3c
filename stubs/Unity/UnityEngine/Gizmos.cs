// Stand-in for Unity's UnityEngine.Gizmos: editor drawing, nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Draws nothing, unlike Unity's editor gizmos.
    /// </summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
