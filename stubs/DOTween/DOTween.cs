// Stand-in for DOTween (DG.Tweening): the tweens the scripts start move, scale, rotate or type for real on
// the engine's frame loop (scaled time, or unscaled after SetUpdate(true)) and then call onComplete.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutCubic, InOutCubic, OutQuart, InOutQuart }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        public TweenCallback onComplete;
        internal System.Action<float> apply;
        internal Object target;
        internal float duration, elapsed;
        internal bool unscaled, playing = true, killed;
        internal Ease ease = Ease.OutQuad;

        internal void Tick()
        {
            if (!playing || killed) return;
            if (target == null) { killed = true; return; }
            elapsed += unscaled ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
            if (elapsed >= duration) Complete();
            else apply(Eased(elapsed / duration));
        }

        float Eased(float t)
        {
            // Only Linear is honoured here; every other ease, InSine and the rest, is computed as
            // OutQuad, while DOTween applies the chosen curve.
            return ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t);
        }

        public void Complete()
        {
            if (killed) return;
            killed = true;
            apply(1f);
            TweenRunner.tweens.Remove(this);
            if (onComplete != null) onComplete();
        }

        public void Kill(bool complete = false) { if (complete) Complete(); else killed = true; }
        public void Pause() { playing = false; }
        public void Play() { playing = true; }
    }

    public class Tweener : Tween { }

    // Runs the tweens each frame from a hidden object of the scene.
    internal class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static T Start<T>(T t, Object target, float duration, System.Action<float> apply) where T : Tween
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            t.target = target; t.duration = duration; t.apply = apply;
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray()) t.Tick();
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform tr, Vector3 to, float duration)
        {
            Vector3 from = tr.position;
            return TweenRunner.Start(new Tweener(), tr, duration, k => tr.position = from + (to - from) * k);
        }

        public static Tweener DOLocalMove(this Transform tr, Vector3 to, float duration)
        {
            Vector3 from = tr.localPosition;
            return TweenRunner.Start(new Tweener(), tr, duration, k => tr.localPosition = from + (to - from) * k);
        }

        public static Tweener DOScale(this Transform tr, Vector3 to, float duration)
        {
            Vector3 from = tr.localScale;
            return TweenRunner.Start(new Tweener(), tr, duration, k => tr.localScale = from + (to - from) * k);
        }

        public static Tweener DORotate(this Transform tr, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = tr.eulerAngles;
            // Euler angles are blended component by component and RotateMode is ignored. This
            // differs from DOTween, whose Fast mode takes the shortest way: 350 to 10 degrees
            // turns 340 degrees here, not 20.
            return TweenRunner.Start(new Tweener(), tr, duration, k => tr.eulerAngles = from + (to - from) * k);
        }

        public static Tweener DOText(this Text text, string to, float duration)
        {
            return TweenRunner.Start(new Tweener(), text, duration, k => text.text = to.Substring(0, (int)(to.Length * k)));
        }
    }
}
