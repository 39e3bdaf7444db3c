/*
 * A ScriptableObject asset, created from the asset menu, that describes a battle setup. It holds
 * the biome and quest, the beast with its level and strong and weak conditions, and the items and
 * equipment to use.
 */
using BeastBreaker.Beasts;
using BeastBreaker.Data.Equipment;
using UnityEngine;
using Galnefen.Attributes;

namespace BeastBreaker.Data {
	[CreateAssetMenu( menuName = "Beast Breaker/Battle Config" )]
	public class BattleConfig : ScriptableObject {
		public BiomeData biome;
		public QuestData quest;

		[Header("Beast")]
		public BeastIdentity beast;
		/// <summary>
		/// The level field below is tied to this flag through HideIfBool.
		/// </summary>
		public bool correctLevelForBiome;
		[HideIfBool( nameof(correctLevelForBiome) )]
		public int level = 10;
		public BeastConditionType strongVsCondition;
		public BeastConditionType weakVsCondition;

		[Header("Items")]
		public EssenceData essence;
		public ConsumableData[] consumables;
		public ArmorSetData armorSet;
		public SnailCharmData[] snailCharms;
		public CompanionData[] companions;
		public bool companionsAreUpgraded;
		
		[Header("Equipment")]
		public Weapon[] weapons;
		public WeaponType weaponType;
		public bool weaponIsUpgraded;
	}
}
