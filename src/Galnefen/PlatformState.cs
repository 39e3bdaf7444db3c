using System;
using UnityEngine;

namespace Galnefen
{
    /// <summary>
    /// Shared mouse-use flag, plus an event raised when the screen size changes. Update is called
    /// each frame from GalnefenInput, and the stored size starts at 0x0, so the first check also
    /// raises the event.
    /// </summary>
    public static class PlatformState
    {
        public static bool isUsingMouse = true;
        public static event Action onChangeScreenSize;

        static int screenWidth;
        static int screenHeight;

        internal static void Update()
        {
            if (Screen.width == screenWidth && Screen.height == screenHeight)
                return;

            screenWidth = Screen.width;
            screenHeight = Screen.height;
            onChangeScreenSize?.Invoke();
        }
    }
}
