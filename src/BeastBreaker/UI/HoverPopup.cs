/*
 * A popup that stays attached to a transform and stays inside the root canvas. It lives as long as
 * its count of summon requests is above zero. Callers call Summon and Dismiss, and pointer enter
 * and exit on the popup call them too, so moving the pointer onto the popup keeps it open. Each
 * frame it either destroys itself or moves itself back to the attach point and clamps itself to
 * the canvas.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galnefen.Attributes;
using Galnefen;

namespace BeastBreaker.UI
{
    public class HoverPopup : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public enum AttachDirection
        {
            Center,
            LeftSide,
            RightSide,
            TopSide,
            BottomSide,
        }
        public AttachDirection attachDirection;
        public RectTransform includeInSizeCalc;

        /// <summary>
        /// Reused for every corner query, so the frame update allocates no new array.
        /// </summary>
        private Vector3[] cornersCache = new Vector3[4];

        private int summonRequests = 0;

        public Transform attachPoint { get; private set; }

        /// <summary>
        /// Rebuilds the layout first, so the rect size used for the side offsets and the clamping
        /// is already up to date.
        /// </summary>
        public void AttachTo(Transform attachPoint)
        {
            this.attachPoint = attachPoint;

            // We need to rebuild our layouts first
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
            UpdateAttachment();
        }

        void Update()
        {
            // The count starts at 0, so a popup that has not been summoned by its first Update is
            // destroyed on that frame.
            if(summonRequests <= 0)
            {
                Destroy(gameObject);
                return;
            }

            UpdateAttachment();
        }

        void UpdateAttachment()
        {
            RectTransform r = (RectTransform)transform;

            var attachOffset = Vector3.zero;
            switch(attachDirection)
            {
                // Each side shifts the popup by half its width or height, away from the named
                // side. LeftSide moves it right, TopSide moves it down.
                case AttachDirection.LeftSide:
                    attachOffset = Vector2.right * r.rect.width * 0.5f;
                    break;
                case AttachDirection.RightSide:
                    attachOffset = -Vector2.right * r.rect.width * 0.5f;
                    break;
                case AttachDirection.TopSide:
                    attachOffset = -Vector2.up * r.rect.height * 0.5f;
                    break;
                case AttachDirection.BottomSide:
                    attachOffset = Vector2.up * r.rect.height * 0.5f;
                    break;
                default:
                    break;
            }

            // Resets local z to 0 while keeping x and y.
            r.localPosition = new Vector3(r.localPosition.x, r.localPosition.y, 0);

            if(transform.parent != null && attachPoint != null)
            {
                r.anchoredPosition = transform.parent.InverseTransformPoint(attachPoint.position) + attachOffset;
            }

            // Measure and perform clamping
            var rootCanvasRect = (RectTransform)GetComponent<Canvas>().rootCanvas.transform;
            rootCanvasRect.GetWorldCorners(cornersCache);
            // GetWorldCorners gives bottom-left first and top-right third, so these two corners
            // are the canvas's minimum and maximum.
            var canvasMin = cornersCache[0];
            var canvasMax = cornersCache[2];

            r.GetWorldCorners(cornersCache);
            var min = cornersCache[0];
            var max = cornersCache[2];

            // The extra rect widens the measured bounds, so the popup is clamped as if it covered
            // both rects.
            if(includeInSizeCalc != null)
            {
                includeInSizeCalc.GetWorldCorners(cornersCache);
                min.x = Mathf.Min(min.x, cornersCache[0].x);
                min.y = Mathf.Min(min.y, cornersCache[0].y);
                max.x = Mathf.Max(max.x, cornersCache[2].x);
                max.y = Mathf.Max(max.y, cornersCache[2].y);
            }

            var pos = r.position;
            // These are the distances from the pivot to each edge of the bounds. Clamping the
            // pivot by them keeps the edges inside the canvas. For example, with the canvas x from
            // 0 to 100, toMin.x 10 and toMax.x 30, the pivot x is kept between 10 and 70.
            var toMin = pos - min;
            var toMax = max - pos;

            pos.x = Mathf.Clamp(pos.x, canvasMin.x + toMin.x, canvasMax.x - toMax.x);
            pos.y = Mathf.Clamp(pos.y, canvasMin.y + toMin.y, canvasMax.y - toMax.y);
            r.position = pos;
        }

        public void Summon()
        {
            summonRequests++;
        }

        /// <summary>
        /// The count can go below zero. The popup is destroyed whenever it is 0 or less.
        /// </summary>
        public void Dismiss()
        {
            summonRequests--;
        }

        public void OnPointerEnter(PointerEventData pointerData)
        {
            Summon();
        }

        public void OnPointerExit(PointerEventData pointerData)
        {
            Dismiss();
        }
    }
}
