// Stand-in for FMOD.Studio.EventInstance: a handle onto a shared record of path, state, volume and parameters; nothing is heard.
// stop() goes to STOPPED at once, whatever the STOP_MODE (no fade-out); release() makes the handle invalid at once.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        internal sealed class Record
        {
            public string path;
            public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
            public float volume = 1f;
            public bool released;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        readonly Record record;
        internal EventInstance(string path) => record = new Record { path = path };

        public string path => record?.path;
        public PLAYBACK_STATE playbackState => record?.playbackState ?? PLAYBACK_STATE.STOPPED;
        public float volume => record?.volume ?? 0f;
        public Dictionary<string, float> parameters => record?.parameters;
        public ATTRIBUTES_3D attributes => record?.attributes ?? default;

        public bool isValid() => record != null && !record.released;
        public RESULT start() => Set(r => r.playbackState = PLAYBACK_STATE.PLAYING);
        public RESULT stop(STOP_MODE mode) => Set(r => r.playbackState = PLAYBACK_STATE.STOPPED);
        public RESULT release() => Set(r => r.released = true);
        public RESULT setVolume(float volume) => Set(r => r.volume = volume);
        /// <summary>
        /// Any name is stored here; FMOD returns an error for a parameter the event does not
        /// define.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Set(r => r.parameters[name] = value);
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Set(r => r.attributes = attributes);

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = playbackState;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getVolume(out float volume)
        {
            volume = this.volume;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        RESULT Set(System.Action<Record> change)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            change(record);
            return RESULT.OK;
        }
    }
}
