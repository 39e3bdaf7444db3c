/*
 * Fills an ability detail panel with the title, one trigger view per tooltip entry, a steps line
 * with a movement icon, and cost badges, then adds keyword popups two frames later. SetData first
 * clears the previous ability and builds everything except the keywords right away. The keywords
 * are collected from the link tags in the spawned trigger views' description text. A request
 * counter shared with ClearAbility lets only the latest SetData spawn keywords, so a clear or a
 * newer call during the wait cancels an older one.
 */
using System;
using System.Linq;
using BeastBreaker.Data;
using BeastBreaker.Shared;
using BeastBreaker.UI;
using UnityAsync;
using UnityEngine;
using UnityEngine.UI;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.Player.Ability {

    public class PlayerAbilityDetailView : MonoBehaviour {

        public HoverPopup hoverPopup { get; private set; }
        public AbilityData ability { get; private set; }
        public bool isShowingKeywords { get; private set; }
        /// <summary>
        /// Every SetData and ClearAbility increments this. A pending keyword pass runs only if the
        /// value it took is still current.
        /// </summary>
        int keywordRequest;
        
        [Cached(CacheMode.Optional)] public TextView title;
        public Image titleBG;

        public Image movementTypeIcon;
        public Sprite movementTypeAvatarSprite;
        public Sprite movementTypeProjectileSprite;

        public TMPro.TMP_Text stepsText;
        public string stepsString;
        public PrefabPool triggerPool;

        public GraphicRaycaster graphicRaycaster;
        
        public GameObject costContainer;
        public GameObject chargeContainer;
        public TMPro.TMP_Text chargeText;
        public GameObject ammoContainer;
        public TMPro.TMP_Text ammoText;
        public GameObject knifeContainer;
        public TMPro.TMP_Text knifeText;

        [Header("Popup")]
        public PrefabPool keyworkPool;

        void Awake() {
            hoverPopup = GetComponent<HoverPopup>();
            graphicRaycaster.enabled = false;
        }

        void OnDestroy() {
            // Incrementing the request here means a keyword pass that is still waiting finds its
            // number out of date and spawns nothing.
            ClearAbility();
        }

        public async void SetData( AbilityData ability, bool isUpgraded, bool showSteps = true, bool showCosts = true ) {
            ClearAbility();
            this.ability = ability;
            isShowingKeywords = false;
            title.localizedString = ability.GetDisplayName( isUpgraded );

            // tooltips
            triggerPool.DespawnAll();
            // The spawned views are kept so their description text can be scanned for keyword
            // links after the wait.
            var viewList = new System.Collections.Generic.List<PlayerAbilityTriggerView>();
            foreach( var tooltipData in ability.tooltipData ) {
                var view = triggerPool.Spawn<PlayerAbilityTriggerView>();
                view.Refresh( ability, tooltipData, isUpgraded );
                viewList.Add( view );
            }

            // icon
            if( showSteps ) {
                stepsText.text = AbilityTextUtil.BuildTooltipString( ability, stepsString, isUpgraded );
                movementTypeIcon.gameObject.SetActive( true );
                switch( ability.movementType ) {
                    case AbilityMovementType.Avatar:
                        movementTypeIcon.sprite = movementTypeAvatarSprite;
                        break;
                    case AbilityMovementType.Projectile:
                        movementTypeIcon.sprite = movementTypeProjectileSprite;
                        break;
                    // An unexpected movement type logs a warning and falls back to the avatar
                    // sprite.
                    default:
                        Debug.LogWarning( "Ability with None movement type?" );
                        movementTypeIcon.sprite = movementTypeAvatarSprite;
                        break;
                }
            } else {
                stepsText.text = "";
                movementTypeIcon.gameObject.SetActive( false );
            }
            
            // costs
            if( showCosts ) {
                var hasCost = false;
                // Each badge shows only when its cost is above zero, and the cost container shows
                // if any badge does. For example, charge 2, ammo 0 and knife 0 show only the
                // charge badge, reading 2.
                chargeContainer.SetActive( ability.GetChargeCost( isUpgraded ) > 0 );
                ammoContainer.SetActive( ability.GetAmmoCost( isUpgraded ) > 0 );
                knifeContainer.SetActive( ability.GetKnifeCount( isUpgraded ) > 0 );
                if( chargeContainer.activeSelf ) {
                    chargeText.text = ability.GetChargeCost( isUpgraded ).ToString();
                    hasCost = true;
                }
                if( ammoContainer.activeSelf ) {
                    ammoText.text = ability.GetAmmoCost( isUpgraded ).ToString();
                    hasCost = true;
                }
                if( knifeContainer.activeSelf ) {
                    knifeText.text = ability.GetKnifeCount( isUpgraded ).ToString();
                    hasCost = true;
                }
                costContainer.SetActive( hasCost );
            }
            else {
                costContainer.SetActive( false );
            }
            
            // pool keyword popups
            keyworkPool.DespawnAll();
            // Takes a request number and waits two updates before reading link info from the
            // descriptions set above. If SetData runs twice within that time, the first call holds
            // 1 while the counter is 2, so only the second call spawns popups.
            int request = ++keywordRequest;
            await Await.NextUpdate();
            await Await.NextUpdate();
            if( request == keywordRequest ) {
                // Take limits each view to linkCount because the linkInfo array can hold more
                // entries than links in use. Distinct gives one popup per keyword even when
                // several triggers link to it.
                var distinctTooltipIds =
                    viewList.SelectMany( x => x.descriptionText.text.textInfo.linkInfo.Take( x.descriptionText.text.textInfo.linkCount ) ).Select( x => x.GetLinkID() ).Distinct();
                foreach( var tooltipId in distinctTooltipIds ) {
                    var detail = GlobalGameData.I.tooltipManager.GetTooltip( tooltipId );
                    // Link IDs the tooltip manager doesn't know are logged and skipped, so
                    // isShowingKeywords becomes true only once a popup actually spawns.
                    if( detail == null ) {
                        Debug.LogWarning( "Unknown link type " + tooltipId );
                        continue;
                    }

                    var view = keyworkPool.Spawn<PlayerAbilityKeywordView>();
                    view.SetData( detail );
                    isShowingKeywords = true;
                }
            }
        }

        public void ClearAbility() {
            ability = null;
            keywordRequest++;
            keyworkPool.DespawnAll();
        }
    }
}
