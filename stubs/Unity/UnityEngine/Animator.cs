// Stand-in for Unity's UnityEngine.Animator: stores parameter values by hash; no clips play (GetCurrentAnimatorClipInfo gives one clip of length 0).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorControllerParameter[] parameters => runtimeAnimatorController?.parameters ?? new AnimatorControllerParameter[0];

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        /// <summary>
        /// A trigger stays true until ResetTrigger; Unity's Animator clears it when a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(int id) => values[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => values[id] = false;
        public void SetBool(int id, bool value) => values[id] = value;
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetInteger(string name, int value) => values[StringToHash(name)] = value;
        public bool GetBool(string name) => values.TryGetValue(StringToHash(name), out var v) && v is true;
        public float GetFloat(string name) => values.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f;
        public int GetInteger(string name) => values.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0;
        /// <summary>
        /// Does nothing, so no state advances and no trigger is consumed, unlike Unity's
        /// Animator.Update.
        /// </summary>
        public void Update(float deltaTime) { }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo(new AnimationClip()) };
    }
}
