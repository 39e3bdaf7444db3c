// Stand-in for the Input System's InputSystem: the project-wide actions.
namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static InputActionAsset actions { get; set; } = new InputActionAsset();
    }
}
