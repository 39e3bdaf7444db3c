/*
 * Displays one weapon as either a selectable card or an equipped summary. When not equipped, Show
 * sets the title, pairs the weapon's abilities with its slot indexes in the slot views, and wires
 * the toggle button to raise onClick. It also picks the animator controller by whether the weapon
 * is new. When equipped, it disables the button and sets one icon per slot from the lookup. The
 * object is activated at the end, and Hide deactivates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data.AvatarEquipment;
using BeastBreaker.Data.Equipment;
using Galnefen;
using BeastBreaker.Data;
using BeastBreaker.Shared;
using UnityEngine;
using Galnefen.Localization;
using UnityEngine.UI;

namespace BeastBreaker.UI.WeaponSelection
{
    public class WeaponView : MonoBehaviour
    {
        public Action<Weapon> onClick;
        
        [Header("Interactable")]
        public GameObject interactableContainer;
        public TextView title;
        public List<WeaponAbilitySlotView> slots;
        public GameObject newIndicator;
        public ToggleButton toggleButton;
        public RuntimeAnimatorController standardAnim;
        public RuntimeAnimatorController newAnim;
        
        [Header("Non-Interactable")]
        public GameObject nonInteractableContainer;
        public List<Image> equippedIcons;
        public WeaponSlotLookup slotLookup;
        
        // === PROPERTIES ===
        public Weapon weapon { get; private set; }
        public bool isUpgraded { get; private set; }
        public bool isNew { get; private set; }

        // === PUBLIC METHODS ===

        public async void Show(Weapon weapon, bool isUpgraded, bool isNew = false, bool isEquipped = false)
        {
            // These are stored before either branch, so the properties reflect the latest call in
            // both layouts.
            this.weapon = weapon;
            this.isUpgraded = isUpgraded;
            this.isNew = isNew;
            
            if (!isEquipped)
            {
                // Set Title
                if (title != null)
                {
                    title.SetString(weapon.GetDisplayName(isUpgraded));
                }
                
                // Fill ability views
                var abilities = weapon.GetAllAbilityInstances(isUpgraded);
                var slotIndexes = weapon.GetAllSlots().ToArray();
                // Ability i goes to slot view i with slot index i, so the ability list, the slot
                // list and the slot views must line up, with at least as many slot views as
                // abilities.
                for (int i = 0; i < abilities.Count; i++)
                {
                    slots[i].ShowAbility(abilities[i], slotIndexes[i], weapon.weaponType);
                }

                // Setup Button Callbacks
                toggleButton.onConfirm = () =>
                {
                    onClick?.Invoke(weapon);
                };
                toggleButton.interactable = true;
                
                newIndicator.SetActive(isNew);
                Animator animator = GetComponent<Animator>();
                animator.runtimeAnimatorController = isNew ? newAnim : standardAnim;
                // Advancing the animator once applies the newly assigned controller right away
                // instead of on the next frame.
                animator.Update(Time.deltaTime);

                interactableContainer.SetActive(true);
                nonInteractableContainer.SetActive(false);
            }
            else
            {
                nonInteractableContainer.SetActive(true);
                interactableContainer.SetActive(false);
                
                toggleButton.interactable = false; //disable toggle button (but keep highlight color)
                
                // Fill ability views
                var slotIndexes = weapon.GetAllSlots().ToArray();

                for (int i = 0; i < slotIndexes.Length; i++)
                {
                    // Each icon is awaited in turn, so in this branch the view only becomes active
                    // after every slot icon has loaded.
                    equippedIcons[i].sprite = await slotLookup.GetIcon(weapon.weaponType, slotIndexes[i]);
                }
            }

            // Finalize state
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
