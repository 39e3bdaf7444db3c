/*
 * Shows one section of a detailed tooltip: a title header, which is hidden when the title is
 * empty, and a description text.
 */
using UnityEngine;
using BeastBreaker.Data;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.UI
{
    public class DetailedTooltipSectionView : MonoBehaviour
    {
        [SerializeField] GameObject header;
        [SerializeField][Cached] TextView nameText;
        public TextView descriptionText;

        [SerializeField] HoverText descriptionHoverText;

        public HoverText hoverText => descriptionHoverText;

        public async void Show(TooltipSection details)
        {
            header.SetActive(!string.IsNullOrEmpty(details.title));
            nameText.localizedString = details.title;
            // Any {0} placeholder in the description is filled with the literal "X".
            descriptionText.localizedString = string.Format(details.description, "X");
        }
    }
}
