/*
 * Fades in a prompt and keeps its continue hint at half alpha for inputDelay seconds. It then
 * waits for a UI submit or click action and fades the prompt out, and Show completes only after
 * that input.
 */
using System;
using System.Threading.Tasks;
using DG.Tweening;
using UnityAsync;
using UnityEngine;
using Galnefen;

namespace BeastBreaker.Shared.Tutorial
{
    public class TutorialPointPrompt : MonoBehaviour
    {
        [SerializeField] CanvasGroup canvasGroup;
        [SerializeField] CanvasGroup continuePrompt;
        [SerializeField] float inputDelay;
        
        bool didConfirm;
        
        void Awake()
        {
            // Starts invisible until Show fades it in.
            canvasGroup.alpha = 0;
        }

        public async Task Show()
        {
            continuePrompt.alpha = 0.5f;
            await new WaitForTween(canvasGroup.DOFade(1f, 0.2f));
            
            await Await.Seconds(inputDelay);
            continuePrompt.alpha = 1f;
            
            
            await Await.Until(() =>
            {
                return GalnefenInput.I.IsActionTriggered("UI/Submit") || GalnefenInput.I.IsActionTriggered("UI/Click");
            });

            // Hide is not awaited, so Show returns while the 0.2 s fade-out is still running.
            Hide();
        }

        public void Hide()
        {
            canvasGroup.DOFade(0, 0.2f);
        }
    }
}
