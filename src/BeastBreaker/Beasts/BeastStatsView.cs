/*
 * Shows a beast's name, element, stats and two modifier lines, either in full or masked.
 * SetBeastStats must run first: it stores the stats and element and respawns two modifier views
 * that read unknown. It then either reveals everything or shows the unknown element and unknown
 * stat values. RevealElement, RevealStats and RevealAll later uncover parts from the stored data.
 */
using BeastBreaker.Resources;
using BeastBreaker.UI;
using UnityEngine;
using Galnefen.Attributes;
using Galnefen.Localization;

namespace BeastBreaker.Beasts {

	public class BeastStatsView : MonoBehaviour {

		[Cached]
		public TextView nameField;
		
		public BeastElementView elementView;
		
		public ResourceView levelView;
		public ResourceView aggView;
		public ResourceView strView;
		public ResourceView defView;

		public PrefabPool modifierPool;
		
		public CanvasPopper levelPopper;
		public CanvasPopper ramPopper;
		public CanvasPopper atkPopper;
		public CanvasPopper grwPopper;

		public BeastElement unknownElement;

		public BeastStats stats { get; private set; }

		public BeastElement element { get; private set; }

		/// <summary>
		/// These are assigned only when modifierPool exists. Otherwise they stay null, and
		/// RevealAll leaves the modifier lines out.
		/// </summary>
		private BeastModifierView strengthView;
		private BeastModifierView weaknessView;

		public void SetBeastStats( string displayName, BeastStats stats, BeastElement element, bool revealAll = true ) {
			this.stats = stats;
			this.element = element;
			
			nameField.localizedString = displayName;

			if( modifierPool != null ) {
				// Despawning first leaves exactly two modifier views per beast, with strength
				// spawned before weakness.
				modifierPool.DespawnAll();

				strengthView = modifierPool.Spawn<BeastModifierView>();
				strengthView.DisplayUnknown();

				weaknessView = modifierPool.Spawn<BeastModifierView>();
				weaknessView.DisplayUnknown();
			}
			
			if( revealAll ) {
				RevealAll();
			} else {
				// The configured placeholder element fills the element slot without exposing the
				// real one.
				elementView.SetElement( unknownElement );
				
				levelView.DisplayUnknown();
				aggView.DisplayUnknown();
				strView.DisplayUnknown();
				defView.DisplayUnknown();
			}
		}

		public void RevealAll() {
			RevealElement();
			RevealStats();

			if( strengthView != null ) {
				strengthView.SetModifier( stats.strengthModifier );
			}
			if( weaknessView != null ) {
				weaknessView.SetModifier( stats.weaknessModifier );
			}
		}

		public void RevealElement() {
			elementView.SetElement( element );
		}

		public void RevealStats() {
			levelView.SetResource( stats.level );
			aggView.SetResource( stats.aggro );
			strView.SetResource( stats.strength );
			defView.SetResource( stats.defense);
		}
	}
}
