/*
 * Shows a modal prompt and returns the index of the option the player confirmed. It fills the
 * texts, rebuilds one pooled button per option, opens the view and takes focus. It then waits for
 * a confirm, closes the view and gives focus back to the group that held it before.
 */
using System.Threading.Tasks;
using BeastBreaker;
using TMPro;
using UnityAsync;
using UnityEngine;

namespace Galnefen
{
    // Each option spawns a button from buttonPool (its prefab holds a ToggleButton and a TMP_Text label), named after the option
    public class AlertMenu : OpenCloseView
    {
        public TMP_Text titleText;
        public TMP_Text messageText;
        public PrefabPool buttonPool;
        public ToggleButtonGroup buttonGroup;
        public string okText = "OK";

        public async Task Prompt(string title, string message)
        {
            await PromptOptions(title, message, new[] { okText });
        }

        public async Task<int> PromptOptions(string title, string message, string[] options)
        {
            titleText.text = title;
            messageText.text = message;

            // -1 means that no choice has been made yet; confirming the second button, for
            // example, sets this to 1 and ends the wait below.
            int chosen = -1;
            buttonPool.DespawnAll();
            for (int i = 0; i < options.Length; i++)
            {
                var button = buttonPool.Spawn<ToggleButton>();
                // Copied on each pass so that every lambda captures its own index; the shared loop
                // variable would leave every button reporting options.Length.
                var index = i;
                button.name = options[i];
                button.GetComponentInChildren<TMP_Text>(true).text = options[i];
                button.onConfirm = () => chosen = index;
            }

            Debug.Log($"Alert \"{title}\": {message} [{string.Join(" | ", options)}]");

            // Read before Focus moves focus to buttonGroup, so that focus can be restored after
            // the view closes.
            var previousFocus = ToggleButtonGroup.GetFocusedGroup(buttonGroup.category);
            await Open();
            buttonGroup.Focus();

            await Await.Until(() => chosen >= 0);

            buttonGroup.LoseFocus();
            await Close();
            if (previousFocus != null)
                previousFocus.Focus();

            return chosen;
        }
    }
}
