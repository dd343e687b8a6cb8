// Stand-in for the DOTween tweening plug-in (DG.Tweening), written from the scripts' calls: DOFade,
// DOLocalMoveY and OnComplete. A tween goes from the current value to the end value in scaled time,
// sets the end value exactly, then calls its callback; one whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal Action<float> apply;
        internal float from, to, duration, elapsed;
        internal TweenCallback onComplete;
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this CanvasGroup group, float endValue, float duration) =>
            TweenRunner.Add(group, group.alpha, endValue, duration, value => group.alpha = value);

        public static Tween DOLocalMoveY(this Transform transform, float endValue, float duration) =>
            TweenRunner.Add(transform, transform.localPosition.y, endValue, duration,
                value => transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z));

        public static Tween OnComplete(this Tween tween, TweenCallback action)
        {
            tween.onComplete = action;
            return tween;
        }
    }

    /// <summary>The persistent object, made on first use, that steps the tweens each frame.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner current;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(UnityEngine.Object target, float from, float to, float duration, Action<float> apply)
        {
            if (current == null)
            {
                var gameObject = new GameObject("[DOTween]");
                DontDestroyOnLoad(gameObject);
                current = gameObject.AddComponent<TweenRunner>();
            }
            var tween = new Tween { target = target, from = from, to = to, duration = duration, apply = apply };
            current.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var tween in tweens.ToList())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                bool done = tween.elapsed >= tween.duration;
                tween.apply(done ? tween.to : tween.from + (tween.to - tween.from) * tween.elapsed / tween.duration);
                if (done)
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
