/*
 * One expedition on the map: its quest and biome ids, its beast, a pin index, the number of clues
 * found, and its display texts.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveExpedition
    {
        public string quest;
        public string biome;
        public BBSaveBeast beast = new BBSaveBeast();
        public int pinIndex;
        public int cluesFound;
        public string locationName;
        public string description;
        public string displayName;
    }
}
