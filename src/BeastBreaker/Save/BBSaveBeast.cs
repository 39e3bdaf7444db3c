/*
 * Beast record shared by battle state and expeditions: a species id, a level, three stats, and a
 * strength and a weakness, each given as a modifier type plus a condition type.
 */
using System;
using BeastBreaker.Beasts;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveBeast
    {
        public string species;
        public int level;
        public int strength;
        public int defense;
        public int aggro;
        public BeastModifier.Type strengthModifier;
        public BeastConditionType strengthCondition;
        public BeastModifier.Type weaknessModifier;
        public BeastConditionType weaknessCondition;
    }
}
