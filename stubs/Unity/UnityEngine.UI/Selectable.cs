// Stand-in for UnityEngine.UI.Selectable: interactable flag and selection through the EventSystem.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Only the flag counts here; Unity also consults parent CanvasGroups.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
        public virtual bool IsActive() => isActiveAndEnabled;

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
