/*
 * Pairs a companion's static data with whether it is upgraded and turns the two into tooltip
 * content. GetTooltipDetail fills a TooltipDetail according to three flags, so callers choose
 * which parts appear, and the upgrade flag changes only the battle ability text.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;

namespace BeastBreaker.Shared
{
    public class CompanionDataInstance
    {
        public CompanionData data;
        public bool isUpgraded;

        /// <summary>
        /// Sections are appended in a fixed order: the general companion note, then the battle
        /// ability, then the tracking ability. The title stays unset when showName is false.
        /// </summary>
        public TooltipDetail GetTooltipDetail( bool showName, bool showTrackingAbility, bool showBattleAbility )
        {
            TooltipDetail detail = new TooltipDetail();

            if( showName ) {
                detail.title = data.displayName;
            }

            if( showBattleAbility ) {
                TooltipSection section = new TooltipSection();
                section.title = "Companion";
                section.description = "Each companion stops the Beast from rampaging once per battle using their Battle Ability.";
                detail.sections.Add( section );

                section = new TooltipSection();
                section.title = "Battle Ability";
                // An upgraded companion shows its ability name with a trailing plus and the
                // upgraded description, so a name of Guard renders as <b>Guard+:</b> followed by
                // that text.
                string battleAbilityName = isUpgraded ? data.battleAbilityName + "+" : data.battleAbilityName;
                string battleAbilityString = isUpgraded ? data.battleAbilityUpgradedDescription : data.battleAbilityDescription;
                section.description = $"<b>{battleAbilityName}:</b> {battleAbilityString}";
                detail.sections.Add( section );
            }

            if( showTrackingAbility ) {
                TooltipSection section = new TooltipSection();
                section.title = "Tracking Ability";
                section.description = $"<b>{data.trackingAbilityName} ({data.trackingAbilityTarget}):</b> {data.trackingAbilityDescription}";
                detail.sections.Add( section );
            }

            return detail;
        }
    }
}
