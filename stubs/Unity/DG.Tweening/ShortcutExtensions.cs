// Stand-in for DOTween (DG.Tweening): DOKill on a component and the UI module's CanvasGroup.DOFade.
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = Tween.running.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in tweens) t.Kill(complete);
            return tweens.Count;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => new Tweener(target, () => target.alpha, a => target.alpha = a, endValue, duration);
    }
}
