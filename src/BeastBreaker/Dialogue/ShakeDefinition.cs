/*
 * Serializable shake settings: length in seconds, offset size, and oscillations per second.
 */
using System;

namespace BeastBreaker.Dialogue
{
    [Serializable]
    public class ShakeDefinition
    {
        public float duration = 0.5f;
        public float amplitude = 10f;
        public float frequency = 20f;
    }
}
