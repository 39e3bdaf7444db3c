// Stand-in for Unity's UnityEngine.AnimationClip and AnimatorClipInfo: clips have no frames (length 0).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length => 0f;
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip) => this.clip = clip;

        public AnimationClip clip { get; }
    }
}
