// Stand-in for UnityEngine.UI.InputField: text (onValueChanged when it changes); editing ends (onEndEdit) on submit, or on deselect after a select.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public bool isFocused { get; private set; }
        string m_Text = "";

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        void EndEdit()
        {
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnSelect(BaseEventData eventData) => isFocused = true;

        public virtual void OnDeselect(BaseEventData eventData)
        {
            if (isFocused) EndEdit();
        }

        /// <summary>
        /// Submit always ends editing and fires onEndEdit here, with no interactable check; Unity's
        /// InputField starts editing instead when it is not focused.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) => EndEdit();
    }
}
