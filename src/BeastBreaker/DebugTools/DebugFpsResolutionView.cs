/*
 * Debug overlay that each frame shows frames per second, computed as the inverse of the last
 * frame's delta time, above the screen resolution. The resolution string is cached and re-read
 * only when the platform raises its screen size event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Galnefen;
using Galnefen.Attributes;

namespace BeastBreaker.DebugTools
{
    public class DebugFpsResolutionView : MonoBehaviour
    {
        [SerializeField, Cached] TMP_Text text;

        string resolution;
        
        void Awake()
        {
            PlatformState.onChangeScreenSize += OnChangeScreenSize;
            // Called once here so the resolution is filled before the first Update.
            OnChangeScreenSize();
        }

        void OnDestroy()
        {
            // The event is static, so the handler is removed to stop it reaching a destroyed
            // object.
            PlatformState.onChangeScreenSize -= OnChangeScreenSize;
        }

        void Update()
        {
            Refresh();
        }

        void Refresh()
        {
            // A 0.5 s frame gives 2, printed as 02 by the 00 format, and a 0.02 s frame gives 50.
            text.text = $"{1 / Time.deltaTime:00}\n{resolution}";
        }

        void OnChangeScreenSize()
        {
            resolution = Screen.currentResolution.ToString();
            Refresh();
        }
    }
}
