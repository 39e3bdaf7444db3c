/*
 * Shows a popup at a given position with one button per choice string, and returns a promise
 * resolved with the chosen button's index. Buttons are cloned from a hidden template. Hide
 * destroys the clones, releases focus and rejects any pending promise, so closing without a choice
 * reports failure to the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galnefen;

namespace BeastBreaker.DebugTools
{
    public class DebugToolChoicePopup : MonoBehaviour
    {
        [SerializeField] RectTransform buttonParent;
        [SerializeField] RectTransform window;
        [SerializeField] ToggleButton buttonPrefab;
        [SerializeField] ToggleButtonGroup toggleButtonGroup;
        
        RSG.Promise<int> promise;

        public RSG.Promise<int> Show(Vector2 position, string[] choices)
        {
            // The template is kept inactive so only the clones are visible.
            buttonPrefab.gameObject.SetActive(false);
            gameObject.SetActive(true);

            window.anchoredPosition = position;

            for (int i = 0; i < choices.Length; i++) {
                var button = Instantiate(buttonPrefab, buttonParent, false);
                button.gameObject.SetActive(true);
                button.GetComponentInChildren<Text>().text = choices[i];
                // Copy of i so each closure captures its own index rather than the loop variable
                // shared by all iterations.
                var index = i;
                button.onConfirm += () => ResolvePromise(index);
            }

            ToggleButtonGroup.LoseFocusAll("Default");
            // Takes focus away from the Default group and queues this popup's group, with 9999 as
            // the second argument.
            ToggleButtonGroup.RegisterPendingFocus(toggleButtonGroup, 9999);

            promise = new RSG.Promise<int>();
            return promise;
        }

        public void Hide()
        {
            ToggleButtonGroup.UnregisterPendingFocus(toggleButtonGroup);
            gameObject.SetActive(false);
            foreach (Transform child in buttonParent) {
                // The template is skipped in case it sits under buttonParent, so it survives for
                // the next Show.
                if (child.gameObject != buttonPrefab.gameObject) {
                    Destroy(child.gameObject);
                }
            }
            promise?.Reject(new Exception());
        }

        void ResolvePromise(int choice)
        {
            // The promise is detached before Hide, so Hide's reject step sees null and the caller
            // gets only the resolution.
            var promise = this.promise;
            this.promise = null;
            
            Hide();

            promise.Resolve(choice);
        }
    }
}
