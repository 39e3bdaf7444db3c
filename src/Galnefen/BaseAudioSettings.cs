/*
 * Master, music and SFX volume levels, each starting at 1.
 */
using System;

namespace Galnefen
{
    [Serializable]
    public class BaseAudioSettings
    {
        public float masterLevel = 1f;
        public float musicLevel = 1f;
        public float sfxLevel = 1f;
    }
}
