// Stand-in for TextMeshPro's TMP_TextUtilities: there is no layout, so no link lies under any point (-1).
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => -1;
    }
}
