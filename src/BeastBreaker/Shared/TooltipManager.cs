/*
 * Loads every TooltipData asset under the "TooltipData" addressables label once, then answers
 * lookups by asset name with a linear scan. Init must finish before GetTooltip is called, and an
 * id with no matching name yields null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Data;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Shared
{
    public class TooltipManager
    {
        List<TooltipData> allTooltips;

        public async Task Init()
        {
            var allTooltipsObjs = await Addressables.LoadAssetsAsync<TooltipData>("TooltipData", null).Task;
            allTooltips = allTooltipsObjs as List<TooltipData>;
        }

        public TooltipDetail GetTooltip(string id)
        {
            foreach (TooltipData t in allTooltips)
            {
                if (t.name.Equals(id))
                {
                    return t.details;
                }
            }

            return null;
        }
    }
}
