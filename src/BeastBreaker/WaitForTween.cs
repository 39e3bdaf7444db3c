using DG.Tweening;
using UnityAsync;

namespace BeastBreaker
{
    // Awaitable: completes once the tween is complete or no longer active (killed)
    public struct WaitForTween : IAwaitInstruction
    {
        readonly Tween tween;

        public WaitForTween(Tween tween)
        {
            this.tween = tween;
        }

        public bool IsCompleted()
        {
            return !tween.IsActive() || tween.IsComplete();
        }
    }
}
