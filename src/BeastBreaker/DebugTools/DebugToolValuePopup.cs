/*
 * Popup with a text field for entering an integer, returning a promise resolved with the parsed
 * value. While the popup is active, bound increment and decrement keys change the field by one.
 * Ending the edit or pressing the confirm button submits the text. Empty or non-integer text
 * leaves the popup open, and Hide rejects whatever promise is still pending.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Galnefen;

namespace BeastBreaker.DebugTools
{
    public class DebugToolValuePopup : MonoBehaviour
    {
        [SerializeField] InputField input;
        [SerializeField] RectTransform window;
        [SerializeField] ToggleButton toggleButton;
        [SerializeField] ToggleButtonGroup toggleButtonGroup;

        [SerializeField] InputAction incrementKey;
        [SerializeField] InputAction decrementKey;

        RSG.Promise<int> promise;

        void Awake()
        {
            // Handlers stay attached for the object's lifetime, but the actions are enabled only
            // between OnEnable and OnDisable, so the keys work only while the popup is shown.
            incrementKey.performed += OnIncrement;
            decrementKey.performed += OnDecrement;
        }

        void OnDestroy()
        {
            incrementKey.performed -= OnIncrement;
            decrementKey.performed -= OnDecrement;
        }
        
        void OnEnable()
        {
            toggleButton.onConfirm += OnButtonClick;
            incrementKey.Enable();
            decrementKey.Enable();
        }

        void OnDisable()
        {
            toggleButton.onConfirm -= OnButtonClick;
            incrementKey.Disable();
            decrementKey.Disable();
        }

        void OnIncrement(InputAction.CallbackContext context)
        {
            // Text that is not an integer counts as 0, so incrementing "abc" gives 1 and
            // decrementing an empty field gives -1.
            if (!int.TryParse(input.text, out int value)) {
                value = 0;
            }

            value++;
            input.text = value.ToString();
        }

        void OnDecrement(InputAction.CallbackContext context)
        {
            if (!int.TryParse(input.text, out int value)) {
                value = 0;
            }

            value--;
            input.text = value.ToString();
        }
        
        public RSG.Promise<int> Show(Vector2 position, int? defaultValue)
        {
            gameObject.SetActive(true);

            window.anchoredPosition = position;

            // A null default leaves the field empty.
            input.text = defaultValue.HasValue ? defaultValue.Value.ToString() : string.Empty;

            // Under a control scheme whose name contains Mouse, the field is selected directly and
            // the group's auto focus is turned off.
            if (GalnefenInput.I.playerInput.currentControlScheme.Contains("Mouse")) {
                toggleButtonGroup.autoFocus = false;
                input.Select();
            }
            
            ToggleButtonGroup.LoseFocusAll("Default");
            // Same focus hand-off as the choice popup, with 99999 passed as the second argument.
            ToggleButtonGroup.RegisterPendingFocus(toggleButtonGroup, 99999);

            promise = new RSG.Promise<int>();
            return promise;
        }

        public void Hide()
        {
            ToggleButtonGroup.UnregisterPendingFocus(toggleButtonGroup);
            gameObject.SetActive(false);
            promise?.Reject(new Exception());
        }

        /// <summary>
        /// Submits the text exactly as it stood when editing ended.
        /// </summary>
        public void OnInputEndEdit(string inputString)
        {
            ResolvePromise(inputString);
        }
        
        public void OnButtonClick()
        {
            ResolvePromise(input.text);
        }

        void ResolvePromise(string valueString)
        {
            // Empty text is ignored, which keeps the popup open and the promise pending.
            if (string.IsNullOrEmpty(valueString)) {
                return;
            }
            
            if (int.TryParse(valueString, out int value)) {
                // Resolved and cleared before Hide, so Hide's reject step finds null and does not
                // also reject.
                promise.Resolve(value);
                promise = null;
                Hide();
            } else {
                // Text such as "12a" is logged, and the popup stays open for correction.
                Debug.LogError($"Failed to parse string \"{valueString}\"!");
            }
        }
    }
}
