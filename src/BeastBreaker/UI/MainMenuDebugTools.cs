using BeastBreaker.Battle;
using BeastBreaker.DebugTools;
using UnityEngine;
using UnityEngine.InputSystem;
using Galnefen.Attributes;

#if UNITY_EDITOR || DEBUG_TOOLS
namespace BeastBreaker.UI {
    public class MainMenuDebugTools : MonoBehaviour {
        [SerializeField] DebugToolViewController viewControllerPrefab;
        [SerializeField] InputAction debugKey;
        DebugToolViewController viewController;
    }
}
#endif
