/*
 * Disables or hides a button while a DisableButton dialogue event with its id is active. It
 * listens for event activation and deactivation on the dialogue manager and rechecks the full list
 * of active events each time.
 */
using BeastBreaker.Dialogue;
using UnityEngine;
using Galnefen.Attributes;

namespace BeastBreaker.Shared
{
    public class StoryDisableButton : MonoBehaviour
    {
        [SerializeField] private string id;
        [SerializeField] private bool hideInsteadOfDisable;

        [SerializeField, Cached] private Galnefen.ToggleButton toggleButton;

        void Start()
        {
            // Both handlers stay registered while the object is inactive, so a button hidden by
            // Evaluate is shown again when its event is deactivated.
            GlobalGameData.I.dialogueManager.onEventActivated += OnEventActiveStateChanged;
            GlobalGameData.I.dialogueManager.onEventDeactivated += OnEventActiveStateChanged;

            Evaluate();
        }

        void OnDestroy()
        {
            if( GlobalGameData.isValid ) {
                GlobalGameData.I.dialogueManager.onEventActivated -= OnEventActiveStateChanged;
                GlobalGameData.I.dialogueManager.onEventDeactivated -= OnEventActiveStateChanged;
            }
        }

        private void OnEventActiveStateChanged( DialogueEvent evt )
        {
            if( evt.type == DialogueEventType.DisableButton ) {
                Evaluate();
            }
        }

        private void Evaluate()
        {
            bool isDisabled = false;
            foreach( DialogueEvent evt in GlobalGameData.I.dialogueManager.activeEvents ) {
                // Ids match without regard to case.
                if( evt.type == DialogueEventType.DisableButton && evt.id.Equals( id, System.StringComparison.InvariantCultureIgnoreCase ) ) {
                    isDisabled = true;
                    break;
                }
            }

            // Hiding deactivates the whole object. Otherwise only the toggle button's interactable
            // state changes, and nothing happens if no toggle button is set.
            if( hideInsteadOfDisable ) {
                gameObject.SetActive( !isDisabled );
            }
            else if( toggleButton != null ) {
                toggleButton.interactable = !isDisabled;
            }
        }
    }
}
