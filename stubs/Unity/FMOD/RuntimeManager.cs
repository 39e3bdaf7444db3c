// Stand-in for FMODUnity.RuntimeManager: creates event instances (kept in `instances` for the host) and bus handles; nothing is heard.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<EventInstance> instances = new List<EventInstance>();
        internal static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();

        /// <summary>
        /// Any path gives an instance here; FMODUnity throws EventNotFoundException when no event
        /// has that path.
        /// </summary>
        public static EventInstance CreateInstance(string path)
        {
            var instance = new EventInstance(path);
            instances.Add(instance);
            return instance;
        }

        public static EventInstance CreateInstance(FMOD.GUID guid) => CreateInstance(guid.path);
        public static FMOD.GUID PathToGUID(string path) => new FMOD.GUID { path = path };
        public static Bus GetBus(string path) => new Bus { path = path };

        public static void PlayOneShot(string path, Vector3 position = default)
        {
            var instance = CreateInstance(path);
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
        }
    }
}
