/*
 * Shakes its transform around the local position it had when the shake began, and the movement
 * shrinks linearly to rest over the duration. Each frame while time remains, Update recomputes the
 * offset from the time left.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Dialogue
{
    public class VoShake : MonoBehaviour
    {
        private ShakeDefinition definition;
        private float strength;
        private float timeLeft;
        private Vector3 origin;

        public void Shake(ShakeDefinition definition, float strength)
        {
            // Only a shake that starts from rest records the origin; a restart in the middle of a
            // shake keeps the first origin, so the object does not drift.
            if (timeLeft <= 0)
                origin = transform.localPosition;

            this.definition = definition;
            this.strength = strength;
            timeLeft = definition.duration;
        }

        private void Update()
        {
            if (timeLeft <= 0)
                return;

            timeLeft = Mathf.Max(0, timeLeft - Time.deltaTime);
            // Falls from 1 to 0 as time runs out; for example, 0.25 s left of a 0.5 s shake gives
            // 0.5.
            float falloff = definition.duration > 0 ? timeLeft / definition.duration : 0;
            double phase = 2 * Math.PI * definition.frequency * timeLeft;
            float offset = definition.amplitude * strength * falloff;
            // Using 1.3 times the phase for the cosine keeps the vertical motion out of step with
            // the horizontal. At zero time left the offset is 0, so the last frame puts the object
            // back on its origin.
            transform.localPosition = origin + new Vector3((float)Math.Sin(phase) * offset, (float)Math.Cos(phase * 1.3) * offset, 0);
        }
    }
}
