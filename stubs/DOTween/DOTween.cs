// Stand-in for the DOTween tweening library (DG.Tweening), written from the game's calls (JM_Tween.cs and
// the DO... callers). A hidden updater advances every tween each frame; progress is linear for every Ease.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // DOTween's ordinals: Controller.EasyType is serialised as an integer.
    public enum Ease
    {
        /// <summary>
        /// In this stub the enum ends at InOutBounce; DOTween's Ease continues with the Flash eases
        /// and internal values after it.
        /// </summary>
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>
    /// In this stub only ErrorsOnly exists; DOTween also defines Default and Verbose, ahead of it
    /// at 0 and 1.
    /// </summary>
    public enum LogBehaviour { ErrorsOnly = 2 }

    public enum AxisConstraint { None = 0 }

    public abstract class Tween
    {
        public TweenCallback onStart;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal object target;          // the Transform of a shortcut tween, or the one SetTarget gives
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal bool autoKill = true;
        internal bool started;
        internal bool finished;
        internal bool killed;
        internal Action begin;           // reads the start value
        internal Action<float> apply;    // writes the value at progress 0..1
    }

    public sealed class Tweener : Tween
    {
        internal Tweener() { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> alive = new List<Tween>();
        static GameObject updater;
        const float Slack = 0.0001f;     // so that summed frame times reach a delay or duration exactly

        // Safe mode is always on and nothing is recycled, so the settings change nothing.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        /// <summary>
        /// Empty in this stub because nothing is pooled; DOTween clears its cached, recyclable
        /// tweens here.
        /// </summary>
        public static void ClearCachedTweens() { }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, LerpF);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, LerpV);
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, (a, b, p) =>
                new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
        }

        // Kills every tween: each one's onKill runs, onComplete does not.
        public static void Kill()
        {
            foreach (Tween t in alive.ToArray()) TweenExtensions.Kill(t);
        }

        // Kills the tweens made on this target (shortcut tweens, and DOTween.To tweens given it by SetTarget).
        public static void Kill(object target)
        {
            foreach (Tween t in alive.ToArray())
            {
                // In this stub a tween matches only by reference to its target; DOTween.Kill also
                // matches tweens by an id set with SetId.
                if (t.target != null && t.target == target) TweenExtensions.Kill(t);
            }
        }

        /// <summary>
        /// Tweens made here move linearly unless snapped; DOTween's default ease without SetEase is
        /// OutQuad, so its motion starts faster and slows at the end.
        /// </summary>
        internal static Tweener Add<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return Add(target, duration, () => from = getter(), p => setter(p >= 1f ? endValue : lerp(from, endValue, p)));
        }

        internal static Tweener Add(object target, float duration, Action begin, Action<float> apply)
        {
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.begin = begin;
            t.apply = apply;
            alive.Add(t);
            if (updater == null)
            {
                updater = new GameObject("DOTween");
                updater.AddComponent<Core.TweenUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(updater);
            }
            return t;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in alive.ToArray())
            {
                if (t.killed || t.finished) continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    TweenExtensions.Kill(t);
                    continue;
                }
                t.elapsed += deltaTime;
                if (!t.started)
                {
                    if (t.elapsed < t.delay - Slack) continue;
                    t.started = true;
                    t.elapsed -= t.delay;
                    if (!Run(t, t.begin)) continue;
                    Call(t.onStart);
                    if (t.killed) continue;
                }
                bool end = t.elapsed >= t.duration - Slack;
                float p = end ? 1f : t.elapsed / t.duration;
                if (!Run(t, () => t.apply(p)) || !end) continue;
                t.finished = true;
                Call(t.onComplete);
                if (t.autoKill) TweenExtensions.Kill(t);
            }
        }

        // Safe mode: a getter or setter that throws kills its tween.
        static bool Run(Tween t, Action getOrSet)
        {
            try
            {
                getOrSet();
                return true;
            }
            catch (Exception e)
            {
                Debug.Log("DOTween: a tween's target threw, the tween is killed: " + e.Message);
                TweenExtensions.Kill(t);
                return false;
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: exception in a tween callback: " + e);
            }
        }

        internal static float LerpF(float a, float b, float p) { return a + (b - a) * p; }

        internal static Vector3 LerpV(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = delay;
            return t;
        }

        // Progress is linear whatever the ease.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        // Every tween advances by Time.deltaTime; the game never changes Time.timeScale.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && !t.started) t.autoKill = autoKillOnCompletion;
            return t;
        }

        // The target that DOTween.Kill(target) finds the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Null-safe and idempotent: runs onKill once, never onComplete.
        public static void Kill(this Tween t)
        {
            if (t == null || t.killed) return;
            t.killed = true;
            DOTween.alive.Remove(t);
            DOTween.Call(t.onKill);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration,
                (a, b, p) => snapping ? Round(DOTween.LerpV(a, b, p)) : DOTween.LerpV(a, b, p));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(target, () => target.localPosition.x, x =>
            {
                Vector3 v = target.localPosition;
                target.localPosition = new Vector3(x, v.y, v.z);
            }, endValue, duration, (a, b, p) => snapping ? MathF.Round(DOTween.LerpF(a, b, p)) : DOTween.LerpF(a, b, p));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(target, () => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                target.localPosition = new Vector3(v.x, y, v.z);
            }, endValue, duration, (a, b, p) => snapping ? MathF.Round(DOTween.LerpF(a, b, p)) : DOTween.LerpF(a, b, p));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.LerpV);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, true, () => endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, false, () => endValue, duration);
        }

        // The end rotation is worked out when the tween starts; the up vector is Unity's default.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration,
            AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            // In this stub axisConstraint and up are ignored; DOTween uses them to lock rotation
            // axes and to set the up direction of the look.
            return Rotate(target, false, () =>
            {
                Quaternion keep = target.rotation;
                target.LookAt(towards);
                Vector3 end = target.rotation.eulerAngles;
                target.rotation = keep;
                return end;
            }, duration);
        }

        // Euler angles move the short way round each axis; the exact end rotation is set at the end.
        static Tweener Rotate(Transform target, bool local, Func<Vector3> endAngles, float duration)
        {
            Vector3 from = Vector3.zero, change = Vector3.zero, end = Vector3.zero;
            return DOTween.Add(target, duration, () =>
            {
                from = (local ? target.localRotation : target.rotation).eulerAngles;
                end = endAngles();
                change = new Vector3(Shortest(end.x - from.x), Shortest(end.y - from.y), Shortest(end.z - from.z));
            }, p =>
            {
                Quaternion q = Quaternion.Euler(p >= 1f ? end : from + change * p);
                if (local) target.localRotation = q;
                else target.rotation = q;
            });
        }

        static float Shortest(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f) return degrees - 360f;
            if (degrees < -180f) return degrees + 360f;
            return degrees;
        }

        static Vector3 Round(Vector3 v)
        {
            return new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden DontDestroyOnLoad updater that DOTween creates with its first tween.
    internal sealed class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
