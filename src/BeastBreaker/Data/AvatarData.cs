/*
 * Holds the avatar's progress: renown, dust, feature unlocks, equipment and spark data,
 * companions, biomes, available expeditions and a music level per home base room. Visibility and
 * usability questions about a companion are answered from the override dictionaries first, and
 * otherwise from the unlocked list. Biome and expedition lookups match by asset name.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data.AvatarEquipment;

namespace BeastBreaker.Data
{
    public class AvatarData
    {
        public int renownLevel;
        public int renownExp;
        public bool hasCompletedRandomExpedition;
        public int dust;

        public int companionSlots = 1;
        public int maxSparksForCrafting = 2;
        public bool unlockedRecycling;
        public bool unlockedUpgrading;
        public bool unlockedConditions;
        public bool unlockedArcane;
        public List<string> unlockOverlaysDisplayed = new List<string>();

        public AvatarEquipmentData equipment = new AvatarEquipmentData();
        public AvatarSparkData sparkData = new AvatarSparkData();

        public List<CompanionData> selectedCompanions = new List<CompanionData>();
        public List<CompanionData> unlockedCompanions = new List<CompanionData>();
        public List<CompanionData> upgradedCompanions = new List<CompanionData>();
        public Dictionary<CompanionData, bool> companionVisibilityOverride = new Dictionary<CompanionData, bool>();
        public Dictionary<CompanionData, bool> companionUsabilityOverride = new Dictionary<CompanionData, bool>();

        public List<BiomeData> currentBiomes = new List<BiomeData>();
        public List<BiomeData> pastBiomes = new List<BiomeData>();
        public List<ExpeditionData> availableExpeditions = new List<ExpeditionData>();

        /// <summary>
        /// All four rooms are present from the start at level 0, so reading any of them by key
        /// never hits a missing entry.
        /// </summary>
        public Dictionary<HomeBaseRoom, int> roomMusicLevels = new Dictionary<HomeBaseRoom, int> {
            { HomeBaseRoom.CELLAR, 0 },
            { HomeBaseRoom.HEARTH, 0 },
            { HomeBaseRoom.KITCHEN, 0 },
            { HomeBaseRoom.WORKSHOP, 0 }
        };

        // A game played after the final boss has been beaten
        public bool isNewGamePlus => GlobalGameData.I.questManager?.didWinGame == true;

        public bool IsBiomeUnlocked(string id)
        {
            // Searches current and past biomes together, so a biome found in either list counts as
            // unlocked.
            return currentBiomes.Concat(pastBiomes).Any(x => x.name == id);
        }

        public ExpeditionData GetExpeditionByQuestId(string id)
        {
            // Skips expeditions without a quest before reading quest.name, returns null when none
            // matches, and takes the first match if several share a quest name.
            return availableExpeditions.FirstOrDefault(x => x.hasQuest && x.quest.name == id);
        }

        public void SetCompanionVisibility(CompanionData companion, bool isVisible)
        {
            // Replaces any earlier override; once set, it wins over the unlocked list even for a
            // companion that is still locked.
            companionVisibilityOverride[companion] = isVisible;
        }

        public void SetCompanionUsability(CompanionData companion, bool isUsable)
        {
            companionUsabilityOverride[companion] = isUsable;
        }

        // Without an override, a companion is visible and usable once unlocked
        public bool GetCompanionVisibility(CompanionData companion)
        {
            // For example, an override of false hides an unlocked companion, and one of true shows
            // a locked one.
            return companionVisibilityOverride.TryGetValue(companion, out bool isVisible) ? isVisible : unlockedCompanions.Contains(companion);
        }

        public bool GetCompanionUsability(CompanionData companion)
        {
            return companionUsabilityOverride.TryGetValue(companion, out bool isUsable) ? isUsable : unlockedCompanions.Contains(companion);
        }
    }
}
