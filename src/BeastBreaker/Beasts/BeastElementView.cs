/*
 * Shows a beast element in a selectable tooltip slot. SetElement stores the element and fills its
 * localized name, icon and banner, and when the view is selected the stored element supplies the
 * tooltip details.
 */
using BeastBreaker.Data;
using BeastBreaker.UI;
using UnityEngine;
using UnityEngine.UI;
using Galnefen.Attributes;


namespace BeastBreaker.Beasts {

    public class BeastElementView : ShowTooltipWhenSelected {

        [Cached( CacheMode.Optional )]
        public global::Galnefen.Localization.TextView nameStringEvent;
        public Image icon;
        public Image banner;

        private BeastElement element;

        public async void SetElement( BeastElement element ) {
            this.element = element;

            // name
            nameStringEvent.localizedString = element.displayName;

            // icon
            if( element.icon != null ) {
                // A missing icon or banner hides that image object, so a sprite from a previous
                // element is never left showing.
                icon.gameObject.SetActive( true );
                icon.sprite = element.icon;
            } else {
                icon.gameObject.SetActive( false );
            }

            // banner
            if( element.banner != null ) {
                banner.gameObject.SetActive( true );
                banner.sprite = element.banner;
            } else {
                banner.gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// Returns null until SetElement has stored an element; after that, the element builds its
        /// own tooltip.
        /// </summary>
        protected override TooltipDetail GetTooltipDetails() {
            if( element == null ) {
                return null;
            }
            return element.GetTooltipDetail();
        }
    }
}
