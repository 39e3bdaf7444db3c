/*
 * A plain data holder with no logic. It groups a tracked beast's identity and stats, its essence,
 * the consumables, stat data, who started the fight, and clue progress.
 */
using BeastBreaker.Beasts;
using UnityEngine;
using BeastBreaker.Resources;

namespace BeastBreaker.Data {
    public class TrackingData {

        public BeastIdentity beastIdentity;
        public BeastStats beastStats;
        public EssenceData essenceData;
        public bool didPlayerStartFight;
        public ConsumableData[] consumables;
        
        public StatData[] stats;

        public bool didFindClue;
        public QuestData clueQuest;
        public int clueIndex;	
    }
}
