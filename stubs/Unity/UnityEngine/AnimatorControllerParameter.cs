// Stand-in for Unity's UnityEngine.AnimatorControllerParameter: a named animator parameter.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
    }
}
