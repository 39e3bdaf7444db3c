/*
 * Builds a one-time debug label in Awake from the selected expedition's display name, whether that
 * expedition has a quest or is generated, and the id of the dialogue now playing. The object hides
 * itself when neither is present.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Galnefen.Attributes;

namespace BeastBreaker.DebugTools
{
    public class DebugConvoExpeditionView : MonoBehaviour
    {
        [SerializeField, Cached] TMP_Text text;

        private void Awake()
        {
            // In the encounter-trigger scene it returns early, so the label keeps its existing
            // text and active state.
            if (BBToolbox.I.sceneTransitioner.GetCurrentSceneID() == Data.SceneID.ENCOUNTER_TRIGGER) {
                return;
            }

            var str = string.Empty;

            if (GlobalGameData.I.selectedExpedition != null)
                str = $"Expedition: {GlobalGameData.I.selectedExpedition.displayName} ({(GlobalGameData.I.selectedExpedition.hasQuest ? "Quest" : "Generated")})";

            if (GlobalGameData.I.dialogueManager.currentlyPlayingId != null)
                str += $"\nConvo: {GlobalGameData.I.dialogueManager.currentlyPlayingId}";

            text.text = str;
            // With no expedition and no conversation the string stays empty and the object
            // deactivates.
            gameObject.SetActive(!string.IsNullOrEmpty(str));
        }
    }
}
