/*
 * Tooltip asset wrapping one detail; the static disableTooltips flag is shared by every instance.
 */
using UnityEngine;

namespace BeastBreaker.Data
{
    public class TooltipData : ScriptableObject
    {
        public static bool disableTooltips;

        public TooltipDetail details = new TooltipDetail();
    }
}
