/*
 * Base for panels that open and close with a CanvasGroup fade when one is present. Open activates
 * the object and fades in, then fires OnOpenFinish and onOpened; Close fades out and then
 * deactivates. Each fade takes a new transitionId, so a newer transition or OnDisable makes an
 * earlier fade stop and skip its final steps.
 */
using System;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;

namespace Galnefen
{
    public class OpenCloseView : MonoBehaviour
    {
        public float transitionDuration = 0.2f;

        public bool isOpen { get; private set; }
        public bool isOpening { get; private set; }
        public event Action onOpened;

        int transitionId;

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        // deactivated from outside Close(): it no longer shows
        protected virtual void OnDisable()
        {
            isOpen = false;
            isOpening = false;
            transitionId++;
        }

        public virtual void OnOpenStart()
        {
        }

        public virtual void OnOpenFinish()
        {
        }

        public async Task Open()
        {
            // Returns at once while open or still opening, without waiting for the running fade.
            if (isOpen)
                return;

            isOpen = true;
            isOpening = true;
            gameObject.SetActive(true);
            OnOpenStart();

            // When a Close starts during the fade, Open returns here, so OnOpenFinish and onOpened
            // never fire.
            if (!await Transition(0f, 1f))
                return;

            isOpening = false;
            OnOpenFinish();
            onOpened?.Invoke();
        }

        public async Task Close()
        {
            if (!isOpen)
                return;

            isOpen = false;
            isOpening = false;

            // Deactivates only when no newer transition has begun, so an Open during the fade-out
            // keeps the object active.
            if (await Transition(1f, 0f))
                gameObject.SetActive(false);
        }

        public void CloseInstantly()
        {
            gameObject.SetActive(false);
        }

        // fades a CanvasGroup when there is one; false when another transition took over
        async Task<bool> Transition(float from, float to)
        {
            int id = ++transitionId;
            var group = GetComponent<CanvasGroup>();

            // Zero or negative duration skips the loop and sets the end alpha at once; otherwise
            // one step runs per frame, about 12 at 0.2 s and 60 fps.
            for (float t = 0f; t < transitionDuration; t += Time.deltaTime)
            {
                if (group != null)
                    group.alpha = Mathf.Lerp(from, to, t / transitionDuration);

                await Await.NextUpdate();
                // this == null uses Unity's overloaded equality to detect a destroyed component.
                if (this == null || id != transitionId)
                    return false;
            }

            if (group != null)
                group.alpha = to;
            return true;
        }
    }
}
