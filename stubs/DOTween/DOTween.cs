// Stand-in for the DOTween tweening package: not the real library, only what the scripts call.
// Tweens advance each frame in game time (Engine.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBack }

    public class Tweener
    {
        readonly float from, to, duration;
        readonly Action<float> apply;
        internal readonly UnityEngine.Object target;
        float elapsed;
        /// <summary>
        /// Without SetEase a tween moves linearly here, unlike DOTween, whose default ease is
        /// OutQuad.
        /// </summary>
        Ease ease;
        Action onComplete;

        internal Tweener(UnityEngine.Object target, float from, float to, float duration, Action<float> apply)
        {
            (this.target, this.from, this.to, this.duration, this.apply) = (target, from, to, duration, apply);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // Stops the tween where it is, without its OnComplete.
        public void Kill() => DOTween.Kill(this);

        // Returns false once the tween has completed; a destroyed target ends it at once.
        internal bool Step(float dt)
        {
            if (!target) return false;
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            if (ease == Ease.OutBack)
            {
                const float s = 1.70158f;
                t = 1 + (s + 1) * MathF.Pow(t - 1, 3) + s * MathF.Pow(t - 1, 2);
            }
            apply(from + (to - from) * t);
            if (elapsed < duration) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener To(UnityEngine.Object target, float from, float to, float duration, Action<float> apply)
        {
            var tween = new Tweener(target, from, to, duration, apply);
            tweens.Add(tween);
            return tween;
        }

        internal static void Kill(Tweener tween) => tweens.Remove(tween);

        internal static void Step(float dt)
        {
            foreach (var tween in tweens.ToArray())
                if (tweens.Contains(tween) && !Engine.Safely(() => tween.Step(dt))) tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource source, float endValue, float duration) =>
            DOTween.To(source, source.volume, endValue, duration, v => source.volume = v);

        public static Tweener DOScale(this Transform transform, float endValue, float duration) =>
            DOTween.To(transform, transform.localScale.x, endValue, duration, v => transform.localScale = new Vector3(v, v, v));

        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            DOTween.To(image, image.fillAmount, endValue, duration, v => image.fillAmount = v);
    }

    // Fades its object's SpriteRenderer to endValueColor each time the object is enabled.
    public class DOTweenAnimation : MonoBehaviour
    {
        public Color endValueColor;
        public float duration = 1;
        public UnityEvent onComplete = new UnityEvent();
        Tweener tween;

        void OnEnable()
        {
            var sprite = GetComponent<SpriteRenderer>();
            var start = sprite.color;
            tween = DOTween.To(this, 0, 1, duration, t => sprite.color = Color.Lerp(start, endValueColor, t)).OnComplete(onComplete.Invoke);
        }

        void OnDisable() => DOTween.Kill(tween);
    }
}
