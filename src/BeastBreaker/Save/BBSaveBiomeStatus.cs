/*
 * Pairs a biome id with whether its boss has been beaten.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveBiomeStatus
    {
        public string biome;
        public bool hasBeatenBoss;
    }
}
