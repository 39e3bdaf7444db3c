/*
 * Carries a finished battle's results: its stats, a mote count per spark, and how it ended.
 */
using System.Collections.Generic;
using BeastBreaker.Data;
using UnityEngine;

namespace BeastBreaker.Shared
{
    public class BattleEndData
    {
        public StatData[] stats;
        public Dictionary<SparkData,int> motes;
        public EndCondition endCondition;
    }
}
