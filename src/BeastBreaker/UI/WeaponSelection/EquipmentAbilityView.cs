/*
 * Shows an ability icon with an upgrade frame and pops up a detail tooltip while the pointer is
 * over it. When showTooltipWhenSelected is set, the tooltip also appears while its ToggleButton is
 * selected. SetAbilityData stores the ability and its upgrade flag and loads the icon. On
 * selection, a tooltip is built from one of four prefabs chosen by where the icon sits on screen,
 * then summoned. On deselection or disable it is dismissed, cleared and destroyed, and the tooltip
 * field is the one piece of state these paths share.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Player.Ability;
using Galnefen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BeastBreaker.UI.WeaponSelection
{
    public class EquipmentAbilityView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool showTooltipWhenSelected = true;
        
        [SerializeField] private Image icon;
        [SerializeField] private GameObject upgradeFrame;
        
        [Header("Left Tooltip")]
        [SerializeField] RectTransform leftTooltipPoint;
        [SerializeField] PlayerAbilityDetailView leftTooltipPrefab;
        
        [Header("Right Tooltip")]
        [SerializeField] RectTransform rightTooltipPoint;
        [SerializeField] PlayerAbilityDetailView rightTooltipPrefab;
        
        [Header("Top Tooltip")]
        [SerializeField] RectTransform topTooltipPoint;
        [SerializeField] PlayerAbilityDetailView topTooltipPrefab;
        
        [Header("Bottom Tooltip")]
        [SerializeField] RectTransform bottomTooltipPoint;
        [SerializeField] PlayerAbilityDetailView bottomTooltipPrefab;
        
        ToggleButton toggleButton;
        PlayerAbilityDetailView tooltip;
        
        bool isUpgraded = false;
        
        
        // === PROPERTIES ===
        public AbilityData abilityData { get; private set; }

        // === UNITY CALLBACKS ===
        
        private void Awake()
        {
            // Subscribes only when the option is set and a ToggleButton sits on the same object;
            // OnDestroy unsubscribes under the same conditions.
            if (showTooltipWhenSelected && TryGetComponent(out toggleButton))
            {
                toggleButton.onSelect += OnSelected;
                toggleButton.onDeselect += OnDeselected;
            }
        }

        private void OnDisable()
        {
            // Disabling the object removes any open tooltip, so none is left behind when the view
            // is hidden.
            OnDeselected();
        }

        private void OnDestroy()
        {
            if (showTooltipWhenSelected && toggleButton != null)
            {
                toggleButton.onSelect -= OnSelected;
                toggleButton.onDeselect -= OnDeselected;
            }
        }

        // === PUBLIC METHODS ===

        public void SetAbilityData(AbilityData data, bool isUpgraded)
        {
            abilityData = data;
            this.isUpgraded = isUpgraded;
            
            // Set upgrade frame
            if (upgradeFrame != null)
            {
                upgradeFrame.SetActive(isUpgraded);
            }

            // Set icon image
            if (icon != null)
            {
                // The icon is hidden until the sprite has loaded, so the previous ability's sprite
                // is not shown meanwhile.
                icon.enabled = false;
                BBAssetManager.I.Load<Sprite>(data.icon, asset =>
                {
                    icon.sprite = asset;
                    icon.enabled = true;
                }, BBAssetGroup.UI, $"icon for ability \"{data.name}\"");
            }
        }

        public void SetVisible(bool isVisible)
        {
            gameObject.SetActive(isVisible);
        }
        
        // === UNITY CALLBACKS ===
        public void OnPointerEnter(PointerEventData eventData)
        {
            OnSelected();
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            OnDeselected();
        }

        // === PRIVATE METHODS ===

        void OnSelected()
        {
            // Nothing can be shown until SetAbilityData has run.
            if (abilityData == null) return;

            // A tooltip that already exists, from hover or from selection, is reused and summoned
            // again rather than building a second one.
            if (tooltip == null)
            {
                // The main camera gives the icon's screen position, and the tooltip opens on the
                // side away from the nearest edge, checked in the order top, bottom, right.
                var screenPoint = Camera.main.WorldToScreenPoint(transform.position);
                                                                                       
                // Above 80% of screen height the tooltip opens below, and below 25% it opens
                // above; on a 1080-pixel-high screen the cut-offs are 864 and 270. Otherwise an
                // icon in the right half opens left and one in the left half opens right.
                if (screenPoint.y > Screen.height * 0.80f)
                {
                    // aimed at top - show bottom
                    tooltip = GameObject.Instantiate(bottomTooltipPrefab, bottomTooltipPoint);
                    tooltip.SetData(abilityData,isUpgraded);
                    tooltip.hoverPopup.AttachTo(bottomTooltipPoint);
                }
                else if (screenPoint.y < Screen.height * 0.25f)
                {
                    // aimed at bottom - show top
                    tooltip = GameObject.Instantiate(topTooltipPrefab, topTooltipPoint);
                    tooltip.SetData(abilityData, isUpgraded);
                    tooltip.hoverPopup.AttachTo(topTooltipPoint);
                }
                else if (screenPoint.x > Screen.width * 0.50f)
                {
                    // aimed at right - show left
                    tooltip = GameObject.Instantiate(leftTooltipPrefab, leftTooltipPoint);
                    tooltip.SetData(abilityData, isUpgraded);
                    tooltip.hoverPopup.AttachTo(leftTooltipPoint);
                }
                else
                {
                    // auto - default right
                    tooltip = GameObject.Instantiate(rightTooltipPrefab, rightTooltipPoint);
                    tooltip.SetData(abilityData, isUpgraded);
                    tooltip.hoverPopup.AttachTo(rightTooltipPoint);
                }
            }
            // Summon runs on every selection, including when the tooltip is reused.
            tooltip.hoverPopup.Summon();
        }

        void OnDeselected()
        {
            // Returns early when no tooltip exists, so disable, pointer exit and deselect can each
            // call this in any order.
            if (tooltip == null) return;
            tooltip.hoverPopup.Dismiss();
            tooltip.ClearAbility();
            Destroy(tooltip.gameObject);
            // Clearing the field makes the next selection build a new tooltip, whose side is
            // chosen again from the current position.
            tooltip = null;
        }
    }
}
