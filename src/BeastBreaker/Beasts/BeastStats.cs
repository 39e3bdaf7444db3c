/*
 * Holds a beast's level, strength, defense and aggro as Resource values, plus its strength and
 * weakness modifiers. The stats are either passed in directly or derived from a BeastIdentity's
 * base and per-level values at a given level.
 */
using BeastBreaker.Resources;
using BeastBreaker.Data;
using UnityEngine;
using Shared;

namespace BeastBreaker.Beasts {
    public class BeastStats {

        /// <summary>
        /// This is the lowest aggro the derived constructor allows. Identities flagged
        /// lowRamException use 1 instead.
        /// </summary>
        public const int kDefaultMinRam = 2;

        public Resource level { get; private set; }
        public Resource strength { get; private set; }
        public Resource defense { get; private set; }
        public Resource aggro { get; private set; }
        
        public BeastModifier strengthModifier { get; set; }
        public BeastModifier weaknessModifier { get; set; }
        
        public BeastStats( int level, int strength, int defense, int aggro ) {
            this.level = new Resource( level, -1, false );
            this.strength = new Resource( strength, -1, false );
            this.defense = new Resource( defense , -1, false );
            this.aggro = new Resource( aggro , -1, false );
        }

        public BeastStats( BeastIdentity beastIdentity, int level ) {
            // New Game Plus raises the level before any stat is derived, and the stored level
            // includes the bonus.
            if( GlobalGameData.I.avatarData.isNewGamePlus ) {
                level += NewGamePlus.BeastLevelBonus;
            }
            var minRam = beastIdentity.lowRamException ? 1 : kDefaultMinRam;

            // Each stat is its base plus the per-level rate times the level, rounded down: baseStr
            // 5, strPerLevel 1.5 and level 3 give 5 + 4 = 9.
            var beastStrength = beastIdentity.baseStr + Mathf.FloorToInt( beastIdentity.strPerLevel * level );
            var beastDefense = beastIdentity.baseDef + Mathf.FloorToInt( beastIdentity.defPerLevel * level );
            var beastAggroNatural = beastIdentity.baseAgg + Mathf.FloorToInt( beastIdentity.aggPerLevel * level );
            // Aggro is raised to the floor when it falls below it: baseAgg 0, aggPerLevel 0.3 and
            // level 3 give 0, which becomes 2 (or 1 with lowRamException).
            var beastAggro = Mathf.Max( minRam, beastAggroNatural );
            
            this.level = new Resource( level, -1, false );
            this.strength = new Resource( beastStrength, -1, false );
            this.defense = new Resource( beastDefense, -1, false );
            this.aggro = new Resource( beastAggro, -1, false );
        }
    }
}
