// Stand-in for DOTween (DG.Tweening): real linear tweens of a Transform, only the members GameData
// calls, moved by Engine.Step with the frame's time scaled by Time.timeScale.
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

    /// <summary>begin reads where the value stands and gives its setter for a fraction 0..1.</summary>
    public class Tweener(Transform target, float duration, Func<Action<float>> begin)
    {
        Action<float> move;
        Action onComplete;
        float delay, elapsed;
        bool forever;

        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener OnComplete(Action action) { onComplete = action; return this; }
        public Tweener SetEase(Ease ease) => this; // every tween here is linear
        public Tweener SetLoops(int loops) { forever = loops == -1; return this; }

        internal void Step(float deltaTime)
        {
            if (target.gameObject.destroyed)
            {
                DOTween.Tweens.Remove(this);
                return;
            }
            if ((elapsed += deltaTime) < delay) return;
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
            Start(new(target, duration, () =>
            {
                var from = target.position.y;
                return fraction => target.position.y = from + (endValue - from) * fraction;
            }));

        /// <summary>Adds endValue to the angles over the duration (RotateMode.LocalAxisAdd).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Start(new(target, duration, () =>
            {
                var from = target.rotation.eulerAngles;
                return fraction => target.rotation = new(from + endValue * fraction);
            }));

        static Tweener Start(Tweener tween)
        {
            DOTween.Tweens.Add(tween);
            return tween;
        }
    }
}
