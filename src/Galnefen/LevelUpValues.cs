/*
 * Converts a total XP amount into a level and progress values, with the XP per level given either
 * as a constant or by a LinearTable. Calculate climbs from level 1 while the XP covers each
 * threshold, and CalculateXPForLevel adds up the thresholds below a level.
 */
using System;

namespace Galnefen
{
    public struct LevelUpValues
    {
        public struct Progress
        {
            public int xp;
            public int threshold;
        }

        // Starts at 1
        public int level;
        // XP into the current level and XP needed to finish it
        public Progress current;
        // Total XP and total XP at which the next level starts
        public Progress cumulative;

        public static LevelUpValues Calculate(int totalXP, int xpPerLevel, int levelCap)
        {
            return Calculate(totalXP, levelCap, level => xpPerLevel);
        }

        public static LevelUpValues Calculate(int totalXP, LinearTable table, int levelCap)
        {
            return Calculate(totalXP, levelCap, table.GetValue);
        }

        public static int CalculateXPForLevel(int level, int xpPerLevel)
        {
            return CalculateXPForLevel(level, l => xpPerLevel);
        }

        public static int CalculateXPForLevel(int level, LinearTable table)
        {
            return CalculateXPForLevel(level, table.GetValue);
        }

        // levelCap -1 means no cap
        private static LevelUpValues Calculate(int totalXP, int levelCap, Func<int, int> thresholdForLevel)
        {
            int level = 1;
            int levelStartXP = 0;
            int threshold = thresholdForLevel(level);
            // With 100 per level and 250 XP: level 2 starts at 100, level 3 starts at 200, and 250
            // < 300 stops the climb, giving current 50/100 and cumulative 250/300. A threshold of
            // zero or less stops the loop. At the cap, extra XP stays in current.xp and can exceed
            // current.threshold.
            while ((levelCap < 0 || level < levelCap) && threshold > 0 && totalXP >= levelStartXP + threshold)
            {
                levelStartXP += threshold;
                level++;
                threshold = thresholdForLevel(level);
            }

            return new LevelUpValues
            {
                level = level,
                current = new Progress { xp = totalXP - levelStartXP, threshold = threshold },
                cumulative = new Progress { xp = totalXP, threshold = levelStartXP + threshold }
            };
        }

        // The total XP at which the level starts
        private static int CalculateXPForLevel(int level, Func<int, int> thresholdForLevel)
        {
            int xp = 0;
            // Level 1 starts at 0. With a table of base 100 and increment 50, level 3 starts at
            // 100 + 150 = 250.
            for (int l = 1; l < level; l++)
            {
                xp += thresholdForLevel(l);
            }

            return xp;
        }
    }
}
