/*
 * Makes the canvas pop in. Pop activates the object and runs a scale animation along popCurve over
 * popTime seconds. While the animation plays, the canvas sorting order is raised by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galnefen.Attributes;

namespace BeastBreaker.UI
{
    public class CanvasPopper : MonoBehaviour
    {
        [Cached]
        public Canvas canvas;
        public AnimationCurve popCurve;
        public float popTime = 0.25f;
        int animId = 0;

        bool hasPopped;

        /// <summary>
        /// Can be called again while a pop is still playing. The newer run takes over and the older
        /// one stops at its next frame.
        /// </summary>
        public async void Pop()
        {
            gameObject.SetActive(true);
            StartCoroutine(PopCo());
        }

        IEnumerator PopCo()
        {
            // hasPopped stops overlapping pops from raising the sorting order more than once. Only
            // a run that finishes lowers it again.
            if(!hasPopped)
            {
                canvas.sortingOrder++;
                hasPopped = true;
            }
            animId++;
            int id = animId;

            float t = 0;
            while (t < popTime)
            {
                t += Time.deltaTime;
                // For example, with popTime 0.25 and t 0.1, animT is 0.4. The clamp makes the last
                // frame evaluate the curve at exactly 1.
                var animT = Mathf.Clamp01(t / popTime);
                transform.localScale = Vector3.one * popCurve.Evaluate(animT);
                yield return null;
                // A newer Pop has raised animId, so this run exits and leaves the scale and
                // sorting order to the newer run.
                if (id != animId)
                {
                    yield break;
                }
            }

            if(hasPopped)
            {
                canvas.sortingOrder--;
                hasPopped = false;
            }
        }
    }
}
