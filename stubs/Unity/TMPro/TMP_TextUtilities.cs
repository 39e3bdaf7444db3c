// Stand-in for TextMeshPro's TMP_TextUtilities: there is no layout, so the link under any point is the text's host-set hostPointerLink (-1: none).
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => text.hostPointerLink;
    }
}
