/*
 * Plays UI sounds for the ToggleButton on the same object. It hooks into the button's secondary
 * confirm, select and highlight events while the component is enabled. A click plays the click
 * sound. Selecting or highlighting plays the hover sound, and each of the three cases can be
 * turned off on its own. Each sound uses its override event if one is set, and otherwise the
 * built-in default event.
 */
using FMODUnity;
using UnityEngine;
using Galnefen;

namespace BeastBreaker.UI
{
    [RequireComponent(typeof(ToggleButton))]
    public class ButtonFeedback : MonoBehaviour
    {
        [Header("Optional Overrides")]
        [EventRef] public string overrideClickSound;
        [EventRef] public string overrideHoverSound;

        const string DEFAULT_CLICK = "event:/UI Sounds/Generic Click";
        const string DEFAULT_HOVER = "event:/UI Sounds/Generic Hover";

        public ToggleButton button { get; private set; }

        public bool playClickSound = true;
        public bool playHoverSoundOnHighlight = true;
        public bool playHoverSoundOnSelect = true;

        /// <summary>
        /// An override that is null or empty counts as unset, so clearing the field in the
        /// inspector falls back to DEFAULT_CLICK.
        /// </summary>
        string clickSound
        {
            get
            {
                if (!string.IsNullOrEmpty(overrideClickSound))
                {
                    return overrideClickSound;
                }

                return DEFAULT_CLICK;
            }
        }

        string hoverSound
        {
            get
            {
                if (!string.IsNullOrEmpty(overrideHoverSound))
                {
                    return overrideHoverSound;
                }

                return DEFAULT_HOVER;
            }
        }

        /// <summary>
        /// Unity runs Awake before the first OnEnable, so button is already assigned when the
        /// handlers below subscribe to it.
        /// </summary>
        void Awake()
        {
            button = GetComponent<ToggleButton>();
        }

        void OnEnable()
        {
            button.onConfirmSecondary += OnClick;
            button.onSelectSecondary += OnSelect;
            button.onHighlightSecondary += OnHighlight;
        }

        /// <summary>
        /// Unsubscribes exactly the handlers that OnEnable added, so disabling and re-enabling the
        /// component never stacks duplicate handlers or plays a sound twice.
        /// </summary>
        void OnDisable()
        {
            button.onConfirmSecondary -= OnClick;
            button.onSelectSecondary -= OnSelect;
            button.onHighlightSecondary -= OnHighlight;
        }

        void OnSelect()
        {
            if (playHoverSoundOnSelect)
            {
                SoundController.I.PlayOneShot(hoverSound);
            }
        }

        void OnHighlight()
        {
            if (playHoverSoundOnHighlight)
            {
                SoundController.I.PlayOneShot(hoverSound);
            }
        }

        void OnClick()
        {
            if (playClickSound)
            {
                SoundController.I.PlayOneShot(clickSound);
            }
        }

    }
}
