// Stand-in for UnityEngine.UI.Text: stored text (nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
