/*
 * ScriptableObject for a beast element with display text and sprites; only the name and
 * description go into its TooltipDetail.
 */
using BeastBreaker.Data;
using UnityEngine;

namespace BeastBreaker.Beasts
{
    public class BeastElement : ScriptableObject
    {
        public string displayName;
        public string description;
        public Sprite icon;
        public Sprite banner;

        public TooltipDetail GetTooltipDetail()
        {
            // The icon and banner are not part of the tooltip.
            return new TooltipDetail {
                title = displayName,
                description = description
            };
        }
    }
}
