/*
 * Shows an equipped armor set as an icon with a tooltip. Show stores the instance and hands its
 * tooltip detail to the TooltipIcon base field. It also toggles the upgrade frame and loads the
 * icon sprite asynchronously.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.UI.ArmorSelection
{
    public class EquippedArmorSetView : TooltipIcon
    {
        [SerializeField] private Image icon;
        [SerializeField] private GameObject upgradeFrame;
        
        private ArmorSetDataInstance armorSet;

        // === PUBLIC METHODS ===

        public void Show(ArmorSetDataInstance armorSet)
        {
            this.armorSet = armorSet;
            tooltipDetail = armorSet.GetTooltipDetail();

            // Set upgrade frame
            if (upgradeFrame != null)
            {
                upgradeFrame.SetActive(armorSet.isUpgraded);
            }
            
            // Set icon image
            if (icon != null)
            {
                // The icon stays hidden until the load callback assigns the new sprite, so the
                // previous sprite is not shown in the meantime.
                icon.enabled = false;
                BBAssetManager.I.Load<Sprite>(armorSet.data.icon, asset =>
                {
                    icon.sprite = asset;
                    icon.enabled = true;
                }, BBAssetGroup.UI, $"icon for armor \"{armorSet.data.name}\"");
            }
        }
    }
}
