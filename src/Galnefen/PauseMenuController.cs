/*
 * Each press of the pause action toggles the view. Presses are ignored while GalnefenInput is
 * disabled or while the view is still opening.
 */
using UnityEngine;

namespace Galnefen
{
    public class PauseMenuController : MonoBehaviour
    {
        public OpenCloseView view;
        public string pauseAction = "UI/Pause";

        private void Update()
        {
            if (!GalnefenInput.I.IsActionTriggered(pauseAction) || view.isOpening)
                return;

            if (view.isOpen)
                AsyncUtils.FireAndForget(() => view.Close());
            else
                AsyncUtils.FireAndForget(() => view.Open());
        }
    }
}
