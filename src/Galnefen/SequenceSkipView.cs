using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Galnefen
{
    // Skips a sequence on the skip action or a click; it reads the input directly, as sequences run with GalnefenInput disabled
    public class SequenceSkipView : MonoBehaviour, IPointerClickHandler
    {
        public string skipAction = "UI/Cancel";
        public event Action onSkip;

        void Update()
        {
            if (InputSystem.actions.FindAction(skipAction).triggered)
                onSkip?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            onSkip?.Invoke();
        }
    }
}
