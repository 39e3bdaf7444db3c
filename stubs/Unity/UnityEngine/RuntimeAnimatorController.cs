// Stand-in for Unity's UnityEngine.RuntimeAnimatorController: an animator asset; the host lists its parameters (host-only field).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
    }
}
