// Stand-in for Unity's UnityEngine.CanvasGroup: stored alpha and interaction flags.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
