/*
 * Writes a beast's strength or weakness line as localized text. SetModifier picks the strong-vs or
 * weak-vs template by modifier type and maps the modifier's condition to one of the inspector-set
 * condition strings. That string is passed as the argument to Localizer.GetString. DisplayUnknown
 * shows the unknown string instead.
 */
using BeastBreaker.Data;
using BeastBreaker.UI;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.Beasts {
    public class BeastModifierView : MonoBehaviour {

        [Cached( CacheMode.Optional )]
        public TextView textStringEvent;
        [Header("Base Strings")]
        public string unknownString;
        public string strongVsString;
        public string weakVsString;

        [Header("Condition Strings")]
        public string angerString;
        public string scarString;
        public string slowString;
        public string stunString;
        public string weakenString;
        
        private BeastModifier modifier;

        /// <summary>
        /// Any modifier type other than Strength or Weakness throws NotImplementedException.
        /// Because both lookups are awaited, the text may be assigned after this call returns
        /// rather than within it.
        /// </summary>
        public async void SetModifier( BeastModifier modifier ) {
            this.modifier = modifier;
            switch( modifier.type ) {
                case BeastModifier.Type.Strength: {
                    textStringEvent.localizedString = await Localizer.GetString( strongVsString, await GetConditionString( modifier.conditionType ) );
                    break;
                }
                case BeastModifier.Type.Weakness: {
                    textStringEvent.localizedString = await Localizer.GetString( weakVsString, await GetConditionString( modifier.conditionType ) );
                    break;
                }
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Fear maps to scarString. A condition not listed here yields null as the format argument.
        /// </summary>
        private async Task<string> GetConditionString( BeastConditionType type ) {
            switch( type ) {
                case BeastConditionType.Anger:
                    return angerString;
                case BeastConditionType.Fear:
                    return scarString;
                case BeastConditionType.Slow:
                    return slowString;
                case BeastConditionType.Stun:
                    return stunString;
                case BeastConditionType.Weaken:
                    return weakenString;
                default:
                    return null;
            }
        }

        public void DisplayUnknown() {
            textStringEvent.localizedString = unknownString;
        }
    }
}
