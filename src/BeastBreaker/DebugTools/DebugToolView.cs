using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Galnefen;

namespace BeastBreaker.DebugTools
{
    public partial class DebugToolView : MonoBehaviour
    {
        /// <summary>
        /// Shows the tool's name, set in Initialize.
        /// </summary>
        [SerializeField] Text nameLabel;
        [SerializeField] ToggleButton toggleButton;

        public DebugTool tool { get; private set; }

        /// <summary>
        /// Raised with the current on state after each click and after SetIsOn actually changes the
        /// state.
        /// </summary>
        public event Action<DebugToolView, bool> onToggled;
        public event Action<DebugToolView> onClicked;

        void OnEnable()
        {
            toggleButton.onConfirm += OnClicked;
        }

        void OnDisable()
        {
            toggleButton.onConfirm -= OnClicked;
        }

        public void Initialize(DebugTool tool)
        {
            this.tool = tool;
            nameLabel.text = tool.name;
            // Toggle tools get checkbox behaviour and all other tools act as plain buttons.
            toggleButton.behavior = tool.isToggle ? ToggleButton.Behavior.Checkbox : ToggleButton.Behavior.Button;
        }

        public void SetIsOn(bool isOn)
        {
            bool wasOn = toggleButton.isOn;
            // Changing the state without notifying skips the confirm path, so onClicked never
            // fires from here.
            toggleButton.SetIsOnWithoutNotify(isOn);
            // onToggled fires only when the state really changes; setting true on a button that is
            // already on raises nothing.
            if (wasOn != isOn) onToggled?.Invoke(this, isOn);
        }

        void OnClicked()
        {
            onToggled?.Invoke(this, toggleButton.isOn);

            // A plain tool reports every click, but a toggle tool reports a click only when the
            // click leaves it switched on.
            if (!tool.isToggle || toggleButton.isOn) {
                onClicked?.Invoke(this);
            }
        }
    }
}
