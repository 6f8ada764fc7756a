// Stand-in for DOTween (DG.Tweening; the package is not on this machine). No values are animated:
// each tween applies its end value and raises OnComplete once its delay and duration have passed,
// timed by coroutines on the engine's frame loop ("[DOTween]" object, kept across scenes). As in
// DOTween, a tween starts on the frame after it is created, so a Sequence is built first; a tween
// put into a Sequence is played by it, at its position (plus its delay), before the Sequence's
// OnComplete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public abstract class Tween
    {
        internal float delay;
        internal TweenCallback onComplete;
        internal bool inSequence;
        List<KeyValuePair<float, Action>> steps;
        int next;

        internal abstract float Length { get; }
        internal abstract void Plan(float at, List<KeyValuePair<float, Action>> into);

        internal float NextTime { get { return steps[next].Key; } }

        // Runs the steps due by `time`; returns whether steps remain.
        internal bool RunUntil(float time)
        {
            if (steps == null)
            {
                var plan = new List<KeyValuePair<float, Action>>();
                Plan(0, plan);
                steps = plan.OrderBy(s => s.Key).ToList(); // stable: inner steps stay before their sequence's end
            }
            while (next < steps.Count && steps[next].Key <= time) steps[next++].Value();
            return next < steps.Count;
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action apply;

        internal Tweener(float duration, Action apply) { this.duration = duration; this.apply = apply; DOTween.Play(this); }

        internal override float Length { get { return delay + duration; } }

        internal override void Plan(float at, List<KeyValuePair<float, Action>> into)
        {
            into.Add(new KeyValuePair<float, Action>(at + Length, () => { apply(); if (onComplete != null) onComplete(); }));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float length;

        internal Sequence() { DOTween.Play(this); }

        internal override float Length { get { return delay + length; } }

        public Sequence Append(Tween t) { return Insert(length, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.inSequence = true;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            length = Math.Max(length, atPosition + t.Length);
            return this;
        }

        internal override void Plan(float at, List<KeyValuePair<float, Action>> into)
        {
            int first = into.Count;
            foreach (var item in items) item.Value.Plan(at + delay + item.Key, into);
            float end = at + Length;
            for (int i = first; i < into.Count; i++) end = Math.Max(end, into[i].Key);
            into.Add(new KeyValuePair<float, Action>(end, () => { if (onComplete != null) onComplete(); }));
        }
    }

    public static class DOTween
    {
        static DOTweenComponent runner;

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Play(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            runner.StartCoroutine(Run(t));
        }

        static IEnumerator Run(Tween t)
        {
            yield return null;
            if (t.inSequence) yield break;
            float now = 0;
            while (t.RunUntil(now))
            {
                yield return new WaitForSeconds(t.NextTime - now);
                now = t.NextTime;
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        // Values jump to their end, so easing changes nothing.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        // A destroyed target is skipped, as DOTween's safe mode does.
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(duration, () => { if (target != null) target.localPosition = endValue; });
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            return new Tweener(duration, () => { if (target != null && path.Length > 0) target.localPosition = path[path.Length - 1]; });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(duration, () => { if (target != null) target.localScale = new Vector3(endValue, endValue, endValue); });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                if (target == null) return;
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, endValue);
            });
        }
    }
}
