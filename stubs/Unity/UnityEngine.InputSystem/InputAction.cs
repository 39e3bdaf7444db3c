// Stand-in for the Input System's InputAction: enabled state and callbacks; the host performs it (Perform), which makes
// it `triggered` until the end of the next frame; SetValue gives what ReadValue and IsPressed read (bool, float or Vector2).
using System;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
        }

        [SerializeField] string m_Name;
        int performedFrame = -2;
        object m_Value;

        public InputAction() { }
        public InputAction(string name) => m_Name = name;

        public string name => m_Name;
        public bool enabled { get; private set; }
        public bool triggered => enabled && Time.frameCount <= performedFrame + 1;

        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>
        /// A stored value of another type gives default here, where Unity throws
        /// InvalidOperationException.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => enabled && m_Value is TValue v ? v : default;

        public bool IsPressed() => enabled && m_Value switch
        {
            bool b => b,
            float f => f >= 0.5f,
            Vector2 v => v.x * v.x + v.y * v.y >= 0.25f,
            _ => false
        };

        public void SetValue(object value) => m_Value = value;

        public void Perform()
        {
            if (!enabled) return;
            performedFrame = Time.frameCount;
            performed?.Invoke(new CallbackContext { action = this });
        }
    }
}
