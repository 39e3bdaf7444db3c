/*
 * Renders one ability trigger entry. Refresh looks up the inspector-configured icon and name for
 * the tooltip's trigger and writes the description that AbilityTextUtil builds from the upgraded
 * or base text. The description field is public so PlayerAbilityDetailView can scan it for keyword
 * links.
 */
using System;
using System.Linq;
using BeastBreaker.Data;
using BeastBreaker.Shared;
using BeastBreaker.UI;
using UnityEngine;
using UnityEngine.UI;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.Player.Ability {

    public class PlayerAbilityTriggerView : MonoBehaviour {

        [SerializeField] GameObject header;
        [SerializeField] Image icon;
        [SerializeField] [Cached] TextView nameText;
        public TextView descriptionText;
        [SerializeField] HoverText descriptionHoverText;

        public HoverText hoverText => descriptionHoverText;

        [Serializable]
        public class TriggerData {
            public AbilityTrigger trigger;
            public Sprite icon;
            public string nameString;
        }
        [SerializeField] TriggerData[] triggerData;

        public void Refresh( AbilityData abilityData, AbilityData.TooltipData tooltipData, bool isUpgraded ) {
            // The first entry matching the trigger wins. A trigger with no entry in triggerData
            // throws, so each trigger an ability uses needs an entry there.
            var data = triggerData.FirstOrDefault( x => x.trigger == tooltipData.trigger );
            if( data == null ) {
                throw new NotImplementedException( $"No trigger data setup for {tooltipData.trigger}!" );
            }

            icon.sprite = data.icon;
            icon.gameObject.SetActive( icon.sprite != null );
            
            nameText.localizedString = data.nameString;
            descriptionText.localizedString = AbilityTextUtil.BuildTooltipString( abilityData, tooltipData.GetText( isUpgraded ), isUpgraded );
            // The header row is hidden only for Strike triggers.
            header.SetActive( data.trigger != AbilityTrigger.Strike );
        }
    }
}
