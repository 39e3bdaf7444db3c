/*
 * Quest asset grouping its prerequisites, the expedition it sets up and the rewards it grants,
 * each under its own Inspector header. The nested structs are Serializable, so Unity saves and
 * edits them as fields of the asset. Each struct holds a small related group, such as a clue count
 * with its texts, or a room with its level. Several reward flags share names with unlock flags on
 * AvatarData, such as unlockRecycling.
 */
using System;
using BeastBreaker.Beasts;
using BeastBreaker.Data.Equipment;
using Galnefen.AssetManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    public class QuestData : ScriptableObject, IAddressable
    {
        [Serializable]
        public struct EarlyVisibility
        {
            public int renownRequired;
        }

        [Serializable]
        public struct Clues
        {
            public int count;
            public string firstTimeDescription;
            public string middleTimeDescription;
            public string lastTimeDescription;
            public AssetReferenceSprite[] icons;
        }

        [Serializable]
        public struct RoomLevel
        {
            public HomeBaseRoom room;
            public int level;
        }

        [Serializable]
        public struct CompanionVisibility
        {
            public CompanionData companionData;
            public bool isVisible;
        }

        [Serializable]
        public struct CompanionUsability
        {
            public CompanionData companionData;
            public bool isUsable;
        }

        public string displayName;
        public string description;
        [Tooltip("Higher is more important")]
        public int importance;

        [Header("Prerequisites")]
        public int renownRequired;
        public EarlyVisibility earlyVisibility;
        public QuestData requiredQuest;
        public QuestData[] moreRequiredQuests;
        public string condition;
        public QuestData chainedQuest;

        [Header("Expedition")]
        public BeastIdentity beastIdentity;
        public int beastLevel;
        public BiomeData biome;
        public string locationName;
        public Clues clues;
        /// <summary>
        /// Starts as an empty array, so a quest created from script can be iterated without a null
        /// check; unlockEquipment below does the same.
        /// </summary>
        public Weapon[] forceWeapons = new Weapon[0];

        [Header("Rewards")]
        public bool onlyRewardInNewGamePlus;
        public BiomeData unlockBiome;
        public bool keepCurrentBiomesOnUnlock;
        public CompanionData unlockCompanion;
        public bool unlockUpgrading;
        public bool unlockRecycling;
        public bool unlockConditions;
        public bool unlockArcane;
        public bool increaseSparkLimit;
        public bool increaseCompanionSlots;
        /// <summary>
        /// The type must be written Equipment.Equipment because plain Equipment inside
        /// BeastBreaker.Data names the namespace.
        /// </summary>
        public Equipment.Equipment[] unlockEquipment = new Equipment.Equipment[0];
        /// <summary>
        /// Left at its defaults, this holds CELLAR and level 0; the two companion structs below
        /// hold a null companion and false.
        /// </summary>
        public RoomLevel homeBaseRoomLevel;
        public CompanionVisibility companionVisibility;
        public CompanionUsability companionUsability;
        /// <summary>
        /// Defaults to WeaponType.None, the enum's zero value.
        /// </summary>
        public WeaponType unlockWeaponType;
        public CompanionData[] upgradeCompanions;
        public string triggerScriptEvent;

        [field: SerializeField]
        public string address { get; set; }
    }
}
