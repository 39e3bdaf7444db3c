/*
 * Turns each button's confirm callback into its own C# event, wired in Start, so menu logic
 * subscribes to events rather than to buttons. The Show methods hide or reveal the continue and
 * load buttons.
 */
using System;
using UnityEngine;

namespace Galnefen
{
    public class MainMenuView : OpenCloseView
    {
        public ToggleButton newGameButton;
        public ToggleButton newGamePlusButton;
        public ToggleButton continueButton;
        public ToggleButton loadButton;
        public ToggleButton settingsButton;
        public ToggleButton creditsButton;
        public ToggleButton quitButton;

        public event Action onClickNewGame;
        public event Action onClickNewGamePlus;
        public event Action onClickContinue;
        public event Action onClickLoad;
        public event Action onClickSettings;
        public event Action onClickQuit;
        public event Action onClickCredits;

        void Start()
        {
            // The lambdas read the event fields when invoked, so handlers subscribed after Start
            // still run.
            Bind(newGameButton, () => onClickNewGame?.Invoke());
            Bind(newGamePlusButton, () => onClickNewGamePlus?.Invoke());
            Bind(continueButton, () => onClickContinue?.Invoke());
            Bind(loadButton, () => onClickLoad?.Invoke());
            Bind(settingsButton, () => onClickSettings?.Invoke());
            Bind(creditsButton, () => onClickCredits?.Invoke());
            Bind(quitButton, () => onClickQuit?.Invoke());
        }

        // a menu may leave a button out (e.g. no New Game+)
        static void Bind(ToggleButton button, Action onClick)
        {
            if (button != null)
                button.onConfirm += onClick;
        }

        /// <summary>
        /// Unlike Bind, these two methods do not skip a null button; continueButton and loadButton
        /// must be assigned.
        /// </summary>
        public void ShowContinueButton(bool show)
        {
            continueButton.gameObject.SetActive(show);
        }

        public void ShowLoadButton(bool show)
        {
            loadButton.gameObject.SetActive(show);
        }
    }
}
