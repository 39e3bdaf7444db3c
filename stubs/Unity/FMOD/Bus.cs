// Stand-in for FMOD.Studio.Bus: a handle onto a bus volume kept by path in RuntimeManager.
namespace FMOD.Studio
{
    public struct Bus
    {
        internal string path;

        public RESULT setVolume(float volume)
        {
            FMODUnity.RuntimeManager.busVolumes[path] = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            if (!FMODUnity.RuntimeManager.busVolumes.TryGetValue(path, out volume)) volume = 1f;
            return RESULT.OK;
        }
    }
}
