// Stand-in for the Input System's InputActionAsset: actions by "Map/Action" path, created (enabled) on first lookup.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();

        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId);

        /// <summary>
        /// An unknown name makes a new enabled action here; the Input System gives null, or throws
        /// when throwIfNotFound is set.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actions.TryGetValue(actionNameOrId, out var action)) return action;
            if (!actionNameOrId.Contains('/'))
            {
                action = actions.Values.FirstOrDefault(a => a.name == actionNameOrId);
                if (action != null) return action;
            }
            action = new InputAction(actionNameOrId.Substring(actionNameOrId.IndexOf('/') + 1));
            action.Enable();
            actions[actionNameOrId] = action;
            return action;
        }
    }
}
