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
                _ = view.Close();
            else
                _ = view.Open();
        }
    }
}
