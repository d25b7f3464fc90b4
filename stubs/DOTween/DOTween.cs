// Stand-in for DOTween: the tweens the game uses jump straight to where they end.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener { }

    public static class ShortcutExtensions
    {
        public static Tweener DOFillAmount(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            target.fillAmount = endValue;
            return new Tweener();
        }

        /// <summary>A shake ends where it began, so the scale is left as it is.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90) => new Tweener();
    }
}
