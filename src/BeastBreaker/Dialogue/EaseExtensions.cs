using UnityEngine;

namespace BeastBreaker.Dialogue
{
    public static class EaseExtensions
    {
        // ease in and out on 0..1, steeper with higher powers
        public static float Smooth(this float t, int power)
        {
            return t < 0.5f
                ? 0.5f * Mathf.Pow(2 * t, power)
                : 1 - 0.5f * Mathf.Pow(2 * (1 - t), power);
        }
    }
}
