// Stand-in for DOTween (DG.Tweening): real linear tweens of a Transform, only the members GameData
// calls, moved by Engine.Step with the frame's time scaled by Time.timeScale.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public enum RotateMode { LocalAxisAdd }

    public static class DOTween
    {
        internal static readonly List<Tweener> Tweens = new();

        /// <summary>Nothing to set up: Engine.Step moves the tweens.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, object logBehaviour) { }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in Tweens.ToArray()) tween.Step(deltaTime);
        }
    }

    public class Tweener
    {
        readonly Transform target;
        readonly float duration;
        readonly Func<Action<float>> begin; // reads where the value stands, gives its setter for 0..1
        Action<float> move;
        float delay, elapsed;
        bool forever;
        Action onComplete;

        internal Tweener(Transform target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.Tweens.Add(this);
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Every tween here is linear.</summary>
        public Tweener SetEase(Ease ease) => this;

        /// <summary>-1 loops forever.</summary>
        public Tweener SetLoops(int loops)
        {
            forever = loops == -1;
            return this;
        }

        internal void Step(float deltaTime)
        {
            if (target.gameObject.destroyed)
            {
                DOTween.Tweens.Remove(this);
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay) return;
            move ??= begin();
            var fraction = Math.Min(1, (elapsed - delay) / duration);
            move(fraction);
            if (fraction < 1) return;
            move = null;
            if (forever)
            {
                elapsed = delay;
                return;
            }
            DOTween.Tweens.Remove(this);
            onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new(target, duration, () =>
            {
                var from = target.position.y;
                return fraction => target.position.y = from + (endValue - from) * fraction;
            });

        /// <summary>Adds endValue to the local angles over the duration (RotateMode.LocalAxisAdd).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            new(target, duration, () =>
            {
                var from = target.localEulerAngles;
                return fraction => target.localEulerAngles = from + endValue * fraction;
            });
    }
}
