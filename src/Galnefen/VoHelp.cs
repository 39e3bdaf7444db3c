/*
 * Interpolation helpers.
 */
using UnityEngine;

namespace Galnefen
{
    public static class VoHelp
    {
        // inverse of Lerp, clamped to 0..1
        public static float Delerp(float from, float to, float value)
        {
            // Equal endpoints give 0, which avoids dividing by zero.
            return from == to ? 0f : Mathf.Clamp01((value - from) / (to - from));
        }

        public static float SmoothOutHard(float t)
        {
            // Quartic ease-out: t = 0.5 gives 1 - 0.5^4 = 0.9375.
            return 1f - Mathf.Pow(1f - Mathf.Clamp01(t), 4f);
        }
    }
}
