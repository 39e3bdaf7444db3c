/*
 * Fills one keyword popup from a TooltipDetail. After clearing sections left from earlier use, it
 * sets the title, adds a section view for the description when it has text, and then adds one
 * section view per detail section.
 */
using BeastBreaker.Data;
using BeastBreaker.UI;
using UnityEngine;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.Player.Ability {
    public class PlayerAbilityKeywordView : MonoBehaviour {

        [SerializeField] [Cached( CacheMode.Optional )] private TextView nameText ;
        [SerializeField] [Cached( CacheMode.Optional )] private PrefabPool sectionPool;
        
        public void SetData( TooltipDetail data ) {
            nameText.localizedString = data.title;
            sectionPool.DespawnAll();
            if( !string.IsNullOrEmpty(data.description) ) {
                // The description section is added with a null header.
                sectionPool.Spawn<DetailedTooltipSectionView>().Show(new TooltipSection(null, data.description));
            }
            foreach( var section in data.sections ) {
                sectionPool.Spawn<DetailedTooltipSectionView>().Show( section );
            }
        }
    }
}
