/*
 * Displays a rampage countdown Resource as label text and an animator integer. The display
 * refreshes whenever the resource's amount changes and again each time the object is enabled.
 */
using BeastBreaker.Resources;
using BeastBreaker.UI;
using UnityEngine;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.Beasts {

	public class RampageCountView : MonoBehaviour {

		[Cached]
		public Animator animator;

		[Cached] public CanvasPopper popper;
		
		[Cached]
		public TextView label;

		public string zeroString = "Rampage Imminent!";
		public string oneString = "Rampage in <style=\"Rampage\">1</style> round";
		public string valueString = "Rampage in <style=\"Rampage\">{0}</style> rounds";
		
		private Resource rampage;
		
		private void OnEnable() {
			if( rampage != null ) {
				UpdateDisplay();
			}
		}

		public void SetResource( Resource rampage ) {
			this.rampage = rampage;
			rampage.onChangeAmount += OnChangeAmount;
			UpdateDisplay();
		}

		private void OnChangeAmount(ResourceChangeRecord record ) {
			UpdateDisplay();
		}

		/// <summary>
		/// Picks the text by amount and formats the amount into it: 0 gives zeroString, 1 gives
		/// oneString, and 3 fills valueString with 3. Any other value, negatives included, uses
		/// valueString. The pop plays only while the object is active in the hierarchy.
		/// </summary>
		private void UpdateDisplay() {
			string resourceString = null;
			switch( rampage.amount ) {
				case 0:
					resourceString = zeroString;
					break;
				case 1:
					resourceString = oneString;
					break;
				default:
					resourceString = valueString;
					break;
			}
			label.SetString( resourceString, rampage.amount );

			animator.SetInteger( "Amount", rampage.amount );
			if( gameObject.activeInHierarchy ) {
				popper.Pop();
			}
		}
	}
}
