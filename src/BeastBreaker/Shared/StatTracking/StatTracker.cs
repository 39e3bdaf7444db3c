/*
 * Keeps an integer counter for each registered stat id. An id must be registered once before it
 * can change. ModifyStat adds a signed amount and clamps the result at zero, so a stat at 3
 * modified by -5 ends at 0. GetStat returns null for an id that was never registered.
 */
using System.Collections.Generic;
using BeastBreaker.Data;
using UnityEngine;

namespace BeastBreaker.Shared.StatTracking
{
    public class StatTracker
    {
        Dictionary<StatId, StatData> stats = new Dictionary<StatId, StatData>();

        public IEnumerable<StatData> allStats => stats.Values;

        public void RegisterStat(StatId id)
        {
            // Dictionary.Add throws if this id is already registered.
            stats.Add(id, new StatData(id, 0));
        }

        public void ModifyStat(StatId id, int amount)
        {
            var stat = GetStat(id);
            if (stat == null)
            {
                Debug.LogError($"Stat {id} is not registered!");
                return;
            }
            stat.amount += amount;
            if (stat.amount < 0) stat.amount = 0;
        }

        public StatData GetStat(StatId id)
        {
            return (stats.TryGetValue(id, out StatData stat)) ? stat : null;
        }
    }
}
