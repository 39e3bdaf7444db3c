// Stand-in for FMOD core types: result codes, GUID (carries the event path it was made from) and 3D attributes.
namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE = 30 }

    public struct GUID
    {
        internal string path;
    }

    public struct VECTOR
    {
        public float x, y, z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position, velocity, forward, up;
    }
}
