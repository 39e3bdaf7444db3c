/*
 * Credits view that relays its skip control's onSkip as onContinue, hooked only while enabled, so
 * the credits controller listens to one event.
 */
using System;
using Galnefen;

namespace BeastBreaker
{
    public class BBCreditsView : OpenCloseView
    {
        public Action onContinue;
        public SequenceSkipView skipView;

        protected override void OnEnable()
        {
            base.OnEnable();
            skipView.onSkip += OnContinue;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            skipView.onSkip -= OnContinue;
        }

        private void OnContinue()
        {
            onContinue?.Invoke();
        }
    }
}
