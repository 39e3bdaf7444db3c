// Stand-in for UnityEngine.UI.Graphic/MaskableGraphic: a coloured UI element; its mesh is a quad over its rect (nothing is drawn).
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = transform is RectTransform rt ? rt.rect : default;
            vh.Clear();
            vh.AddVert(new UIVertex { position = new Vector3(r.x, r.y) });
            vh.AddVert(new UIVertex { position = new Vector3(r.x, r.y + r.height) });
            vh.AddVert(new UIVertex { position = new Vector3(r.x + r.width, r.y + r.height) });
            vh.AddVert(new UIVertex { position = new Vector3(r.x + r.width, r.y) });
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
