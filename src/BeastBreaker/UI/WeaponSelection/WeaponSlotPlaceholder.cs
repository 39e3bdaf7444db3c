/*
 * Marks an empty weapon grid slot. Show activates it first, so the icon looked up for the weapon
 * type and slot index may arrive after the slot is already visible; Hide deactivates it.
 */
using BeastBreaker.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.UI.WeaponSelection
{
    public class WeaponSlotPlaceholder : MonoBehaviour
    {
        public Image slotIcon;
        public WeaponSlotLookup slotLookup;
        
        
        public async void Show(WeaponType weaponType, int slotIndex)
        {
            gameObject.SetActive(true);
            
            // Slot Icon
            slotIcon.sprite = await slotLookup.GetIcon(weaponType, slotIndex);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
