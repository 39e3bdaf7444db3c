/*
 * Describes one save; saveId names its file and numericDatetime, in ticks, orders saves.
 */
using System;

namespace Galnefen.SaveSystem
{
    [Serializable]
    public class VoSaveMetadata
    {
        public string saveId;
        public string name;
        public string nameLocalizationKey;
        public string snapshot;
        public VoGame game;
        public long numericDatetime;
    }
}
