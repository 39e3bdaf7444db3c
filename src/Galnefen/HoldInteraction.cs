/*
 * Fires onCompleteHold once when a named action stays pressed for holdDuration seconds. Releasing
 * resets both the timer and the fired flag, so a new hold is needed to fire again.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Galnefen
{
    public class HoldInteraction : MonoBehaviour
    {
        public string holdAction = "UI/Cancel";
        public float holdDuration = 1f;

        public event Action onCompleteHold;

        float heldTime;
        bool completed;

        void Update()
        {
            if (!InputSystem.actions.FindAction(holdAction).IsPressed())
            {
                heldTime = 0f;
                completed = false;
                return;
            }

            heldTime += Time.deltaTime;
            // completed stops the event from firing every frame while the hold goes on past
            // holdDuration.
            if (!completed && heldTime >= holdDuration)
            {
                completed = true;
                onCompleteHold?.Invoke();
            }
        }
    }
}
