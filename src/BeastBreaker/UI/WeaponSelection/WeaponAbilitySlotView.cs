/*
 * Fills one ability slot of a weapon card. It records the slot index, passes the ability and its
 * upgrade flag to the EquipmentAbilityView and sets the name text. Last, it awaits the slot icon
 * for that weapon type and slot from the lookup.
 */
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using UnityEngine;
using UnityEngine.UI;
using Galnefen;
using Galnefen.Localization;

namespace BeastBreaker.UI.WeaponSelection
{
    public class WeaponAbilitySlotView : MonoBehaviour
    {
        // === PROPERTIES ===
        public int slotIndex { get; private set; }
        
        // === PARTS ===
        public Image slotIcon;
        public TextView abilityName;
        public EquipmentAbilityView abilityView;
        
        public WeaponSlotLookup slotLookup;
        
        // === PUBLIC METHODS ===

        public async void ShowAbility(AbilityDataInstance ability, int slotIndex, WeaponType weaponType)
        {
            this.slotIndex = slotIndex;
            
            // With no ability data it logs a warning and shows a fixed name, leaving the ability
            // view and slot icon as they were.
            if (ability.data == null)
            {
                Debug.LogWarning("No ability assigned to this slot!", this);
                abilityName.SetString("ABILITY NOT FOUND");
                return;
            }
            
            // Set ability data
            abilityView.SetAbilityData(ability.data, ability.isUpgraded);
            // The name and ability icon are set before the slot icon lookup is awaited, so they
            // appear without waiting for it.
            abilityName.SetString(ability.data.GetDisplayName(ability.isUpgraded));
            
            // Slot Icon
            slotIcon.sprite = await slotLookup.GetIcon(weaponType, slotIndex);
        }
    }
}
