// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled/disabled (OnEnable/OnDisable for MonoBehaviours).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb)
                {
                    if (value) mb.Enable();
                    else mb.Disable(false);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }
}
