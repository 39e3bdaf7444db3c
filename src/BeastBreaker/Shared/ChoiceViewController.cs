/*
 * Presents a titled list of choices and waits until one is picked. ChoiceViewController spawns a
 * pooled ChoiceView for each Choice, and each view shows the text and disables its button for a
 * disabled choice. Clicks come back through onClick. The controller's task finishes once a click
 * has been recorded, and the panel is then hidden.
 */
using System.Collections;
using System.Collections.Generic;
using BeastBreaker.AssetManagement;
using UnityAsync;
using UnityEngine;
using System.Threading.Tasks;
using TMPro;

namespace BeastBreaker.Shared
{
    public class Choice
    {
        public readonly string text;
        public readonly bool enabled;
        public readonly System.Action callback;

        public Choice(string text, System.Action callback, bool enabled=true)
        {
            this.text = text;
            this.callback = callback;
            this.enabled = enabled;
        }
    }

    public class ChoiceView : MonoBehaviour
    {
        public System.Action<Choice> onClick;
        
        public TMP_Text text;
        public UnityEngine.UI.Button button;
        
        Choice choice;

        public void ShowChoice(Choice choice)
        {
            this.choice = choice;
            text.text = choice.text;
            button.interactable = choice.enabled;
        }

        public void OnClick()
        {
            onClick?.Invoke(choice);
        }
    }

    public class ChoiceViewController : MonoBehaviour
    {
        public TMP_Text titleLabel;
        public PrefabPool choicePool;

        public async Task ResolveChoices(string titleText, IEnumerable<Choice> choices)
        {
            Choice chosenChoice = null;
            
            gameObject.SetActive(true);
            titleLabel.text = titleText;
            // Clearing the pool first removes views left over from an earlier call.
            choicePool.DespawnAll();
            
            foreach(Choice choice in choices)
            {
                var cv = choicePool.Spawn<ChoiceView>();
                cv.ShowChoice(choice);
                // The choice is stored before its callback runs, so the wait below ends even when
                // the callback is null.
                cv.onClick = (c) => { chosenChoice = c; chosenChoice.callback?.Invoke(); };
            }

            // Polls until a view reports a click; with an empty choice list nothing can be
            // clicked, so this never completes.
            await Await.Until(() => chosenChoice != null);
            
            gameObject.SetActive(false);
        }
    }
}
