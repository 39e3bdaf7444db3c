// Stand-in for the Input System's PlayerInput: its actions (the project-wide ones) and the control scheme, which the host may set.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions { get; set; } = InputSystem.actions;
        /// <summary>
        /// Settable here; Unity's property is read-only and changes through
        /// SwitchCurrentControlScheme.
        /// </summary>
        public string currentControlScheme { get; set; } = "Keyboard&Mouse";
    }
}
