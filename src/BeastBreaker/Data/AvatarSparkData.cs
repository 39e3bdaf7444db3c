/*
 * Keeps per-spark counts of sparks and motes, plus a separate ordered list of discovered sparks.
 * GetAmounts creates an entry on first modification, while GetSparkCount reads without creating
 * one. Both counts are clamped so they never drop below zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BeastBreaker.Data
{
    public class AvatarSparkData
    {
        public class SparkAmounts
        {
            public int sparks;
            public int motes;
        }

        private readonly Dictionary<SparkData, SparkAmounts> inventory = new Dictionary<SparkData, SparkAmounts>();
        private readonly List<SparkData> discovered = new List<SparkData>();

        public int GetSparkCount(SparkData spark)
        {
            // An unknown spark reads as 0 and adds no entry.
            return inventory.TryGetValue(spark, out SparkAmounts amounts) ? amounts.sparks : 0;
        }

        public void ModifySparkCount(SparkData spark, int amount)
        {
            SparkAmounts amounts = GetAmounts(spark);
            // For example, 3 sparks modified by -5 become 0, not -2.
            amounts.sparks = Mathf.Max(0, amounts.sparks + amount);
        }

        public void ModifyMoteCount(SparkData spark, int amount)
        {
            SparkAmounts amounts = GetAmounts(spark);
            amounts.motes = Mathf.Max(0, amounts.motes + amount);
        }

        public void MarkAsDiscovered(SparkData spark)
        {
            if (!discovered.Contains(spark)) {
                discovered.Add(spark);
            }
        }

        public IEnumerable<(SparkData, SparkAmounts)> GetAll()
        {
            // The yielded SparkAmounts are the stored objects, so changing them changes the
            // inventory. Sparks that were modified down to zero are still listed.
            return inventory.Select(x => (x.Key, x.Value));
        }

        public IEnumerable<SparkData> GetAllDiscovered() => discovered;

        private SparkAmounts GetAmounts(SparkData spark)
        {
            if (!inventory.TryGetValue(spark, out SparkAmounts amounts)) {
                amounts = new SparkAmounts();
                inventory[spark] = amounts;
            }

            return amounts;
        }
    }
}
