/*
 * Holds the expedition state for one region: four resources, how the beast encounter begins, a
 * divining rod flag, the essence, three consumable slots and the beast buffs. Listeners hear about
 * changes through onUpdateItems and onUpdateBuff, which this class never raises itself.
 */
using BeastBreaker.Resources;
using BeastBreaker.Data;
using System;

namespace BeastBreaker.Expedition
{
    public class RegionStats
    {
        public enum BeastBuffType { None, Strength, Defense, Aggro, Speed, Level }

        /// <summary>
        /// A buff is unknown until it is either discovered or activated; being destroyed does not
        /// affect that.
        /// </summary>
        public class BeastBuff
        {
            public BeastBuffType type;
            public bool wasActivated;  // Buff effect is active for the rest of the game
            public bool wasDiscovered;  // Buff type has been discovered
            public bool wasDestroyed;  // Buff effect has been destroyed
            // Not serialized:
            public bool isUnknown => !wasDiscovered && !wasActivated;
        }

        public enum AttackType { Neutral, Stealth, Surprised }

        public Resource materials { get; set; }
        public Resource recon { get; set; }
        public Resource crystals { get; set; }
        public Resource turns { get; set; }
        public AttackType attackType { get; set; }
        public bool hasDiviningRod { get; set; }
        public EssenceData essence { get; set; }
        public ConsumableData[] consumables { get; set; }
        public BeastBuff[] beastBuffs { get; set; }

        public Action onUpdateItems;  // Covers consumable items and beast buffs
        public Action<BeastBuff> onUpdateBuff;

        public RegionStats()
        {
            materials = new Resource(0, -1, false);
            recon = new Resource(0, -1, false);
            crystals = new Resource(0, -1, false);
            turns = new Resource(0, -1, false);
            // Three slots, all null until filled; beastBuffs stays null until assigned.
            consumables = new ConsumableData[3];
        }
    }
}
