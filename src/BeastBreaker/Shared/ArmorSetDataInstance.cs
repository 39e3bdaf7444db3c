/*
 * Pairs an armor set with its upgrade flag so views can show the matching display name. GetCurrent
 * builds one from the avatar's equipment data, and GetTooltipDetail turns it into a tooltip title
 * and description.
 */
using BeastBreaker.Data;
using BeastBreaker.Data.AvatarEquipment;
using BeastBreaker.Data.Equipment;

namespace BeastBreaker.Shared
{
    public class ArmorSetDataInstance
    {
        public ArmorSetData data;
        public bool isUpgraded;
        
        public TooltipDetail GetTooltipDetail()
        {
            return new TooltipDetail
            {
                title = data.GetDisplayName(isUpgraded),
                description = data.description
            };
        }
        
        public static ArmorSetDataInstance GetCurrent(AvatarEquipmentData equipmentData)
        {
            var armorData = equipmentData.equippedArmorSet;
            // With no armor set equipped this returns null, so callers must check before using the
            // result.
            if (armorData == null) return null;
            return new ArmorSetDataInstance
            {
                data = armorData, 
                isUpgraded = equipmentData.IsEquipmentUpgraded(armorData)
            };
        }
    }
}
