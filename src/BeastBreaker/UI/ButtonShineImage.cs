/*
 * An Image that writes one random value into every vertex it builds, so that the shader can read a
 * per-graphic value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.UI
{
    [ExecuteAlways]
    public class ButtonShineImage : Image
    {
        float startAngle;

        /// <summary>
        /// Each mesh rebuild draws a new value in the range 0 to 1 and stores it in the x part of
        /// every vertex's normal. The value therefore changes whenever the graphic is rebuilt.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            startAngle = Random.Range(0f, 1f);
            base.OnPopulateMesh(toFill);
            var v = new Vector3(startAngle, 0, 0);
            var vert = new UIVertex();
            for (int i = 0; i < toFill.currentVertCount; i++)
            {
                toFill.PopulateUIVertex(ref vert, i);
                vert.normal = v;
                toFill.SetUIVertex(vert, i);
            }
        }
    }
}
