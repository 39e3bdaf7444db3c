/*
 * Base class for one tutorial step. Subclasses implement OnBegin and OnEnd and call the protected
 * helpers, which forward to the controller set by Init, to advance the tutorial or show dialogue.
 * WaitForTooltip completes only once the given tooltip has stayed open for at least half a second.
 */
using System;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.UI;
using UnityAsync;
using UnityEngine;

namespace BeastBreaker.Shared.Tutorial
{
    public abstract class TutorialPhase
    {
        TutorialController controller;
        float tooltipOpenTime;
        float tooltipCloseTime;
        
        public abstract void OnBegin();
        public abstract void OnEnd();

        public void Init(TutorialController tutorialController)
        {
            controller = tutorialController;
        }

        protected void NextPhase()
        {
            controller.NextPhase();
        }

        protected async Task ShowConvo(AssetReferenceDialogueData dialogueData)
        {
            await controller.ShowConvo(dialogueData);
        }

        protected async Task WaitForTooltip(ShowTooltipWhenSelected tooltip, TutorialPrompt prompt = null)
        {
            Action onShow = () =>
            {
                tooltipOpenTime = Time.time;
                if (prompt != null) prompt.Hide();
            };
            Action onHide = () =>
            {
                tooltipCloseTime = Time.time;
                var openDuration = tooltipCloseTime - tooltipOpenTime;
                // A close after less than 0.5 s counts as a glance, so the prompt that was hidden
                // on open is shown again.
                if (prompt != null && openDuration < 0.5f) prompt.Show();
            };
            tooltip.onShow += onShow;
            tooltip.onHide += onHide;
            // Both times are reset to zero so the wait below starts false. For example, a tooltip
            // opened at 3.0 and closed at 3.7 gives 0.7, which ends the wait.
            tooltipOpenTime = 0f;
            tooltipCloseTime = 0f;
            await Await.Until(() => tooltipCloseTime - tooltipOpenTime >= 0.5f);
            
            tooltip.onShow -= onShow;
            tooltip.onHide -= onHide;
        }
    }
}
