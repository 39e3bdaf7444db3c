/*
 * Base class for saves, whose metadata starts as a fresh empty object.
 */
using System;

namespace Galnefen.SaveSystem
{
    [Serializable]
    public class VoSave
    {
        public VoSaveMetadata metadata = new VoSaveMetadata();
    }
}
