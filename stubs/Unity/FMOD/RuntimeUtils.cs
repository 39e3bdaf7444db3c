// Stand-in for FMODUnity.RuntimeUtils: Vector3 to FMOD 3D attributes.
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 pos) => new FMOD.ATTRIBUTES_3D
        {
            position = new FMOD.VECTOR { x = pos.x, y = pos.y, z = pos.z },
            forward = new FMOD.VECTOR { z = 1 },
            up = new FMOD.VECTOR { y = 1 }
        };
    }
}
