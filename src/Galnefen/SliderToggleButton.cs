/*
 * A toggle button carrying a 0..1 value; while it is selected, horizontal navigation moves the
 * value by step, and every set reports through onNewValue.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Galnefen
{
    public class SliderToggleButton : ToggleButton
    {
        [SerializeField] float _value = 1f;
        public float step = 0.1f;

        public event Action<float> onNewValue;

        public float value
        {
            get => _value;
            set
            {
                _value = Mathf.Clamp01(value);
                onNewValue?.Invoke(_value);
            }
        }

        protected override void Update()
        {
            base.Update();
            if (selected != this || !GalnefenInput.I.IsActionTriggered("UI/Navigate"))
                return;

            float x = InputSystem.actions.FindAction("UI/Navigate").ReadValue<Vector2>().x;
            // Only the sign counts, so a partial tilt moves a full step; the setter clamps, so
            // 0.95 + 0.1 gives 1.
            if (x != 0f)
                value += Mathf.Sign(x) * step;
        }
    }
}
