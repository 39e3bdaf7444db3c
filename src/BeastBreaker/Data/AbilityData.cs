/*
 * ScriptableObject for an ability's display data: name, icon, movement type and tooltip text for
 * each trigger. Charge cost, ammo cost and knife count are read from the inherited named
 * variables. Each of the three is optional and comes out as 0 when its variable is missing.
 */
using System;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    public class AbilityData : AbilityVariableData
    {
        [Serializable]
        public class TooltipData
        {
            public AbilityTrigger trigger;
            public string text;
            public string upgradedText;

            public string GetText(bool isUpgraded)
            {
                // An empty or null upgraded text falls back to the base text.
                return isUpgraded && !string.IsNullOrEmpty(upgradedText) ? upgradedText : text;
            }
        }

        const string CHARGE_COST = "ChargeCost";
        const string AMMO_COST = "AmmoCost";
        const string KNIFE_COUNT = "KnifeCount";

        public string displayName;
        public AssetReferenceSprite icon;
        public AbilityMovementType movementType;
        public TooltipData[] tooltipData;

        public string GetDisplayName(bool isUpgraded)
        {
            // An upgraded ability shows its name with "+", e.g. "Slash" becomes "Slash+".
            return isUpgraded ? displayName + "+" : displayName;
        }

        public int GetChargeCost(bool isUpgraded) => GetOptionalVariable(CHARGE_COST, isUpgraded);
        public int GetAmmoCost(bool isUpgraded) => GetOptionalVariable(AMMO_COST, isUpgraded);
        public int GetKnifeCount(bool isUpgraded) => GetOptionalVariable(KNIFE_COUNT, isUpgraded);

        int GetOptionalVariable(string variableName, bool isUpgraded)
        {
            // HasVariable is checked first, so a missing variable gives 0 without the error
            // GetVariable would log; a present one goes through the overridable CalculateVariable.
            return HasVariable(variableName) ? CalculateVariable(variableName, isUpgraded) : 0;
        }
    }
}
