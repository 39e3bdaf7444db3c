/*
 * A basic tooltip that shows a title and a description. It shows the tooltip by enabling its
 * canvas and hides it by disabling the canvas again.
 */
using BeastBreaker.Data;
using TMPro;
using UnityEngine;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.UI
{
    public class GenericTooltipView : MonoBehaviour
    {
        [SerializeField][Cached(CacheMode.DontUpdate)] TextView titleText;
        [SerializeField][Cached(CacheMode.DontUpdate)] TextView descriptionText;

        [Cached][SerializeField] new Canvas canvas;

        public void Show(string titleString, string descriptionString)
        {
            canvas.enabled = true;

            // The parent objects of the title and description texts are shown or hidden, which
            // removes each part completely when it has no text.
            bool showTitle = !string.IsNullOrEmpty(titleString);
            if(showTitle)
            {
                titleText.localizedString = titleString;
            }

            titleText.transform.parent.gameObject.SetActive(showTitle);

            // A description that is empty but not null is still assigned, but its parent object is
            // hidden below.
            if(descriptionString != null)
            {
                descriptionText.localizedString = descriptionString;
            }

            descriptionText.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(descriptionString));
        }

        public void Hide()
        {
            canvas.enabled = false;
        }
    }
}
