/*
 * Pairs a story id with the integer phase it has reached.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveStoryProgression
    {
        public string id;
        public int phase;
    }
}
