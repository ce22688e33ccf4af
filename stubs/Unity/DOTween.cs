// Stand-in of the DOTween engine (DG.Tweening), driven by the player's frames. Tweens without SetEase run linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { InCubic, OutCubic, InOutCubic }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal Ease? ease;
        internal Action onStart, onComplete, onKill;
        internal bool started, killed, done;

        /// <summary>Applies the state at this time within one loop.</summary>
        internal abstract void Goto(float time);
        /// <summary>Puts back the values taken at start, for the next loop.</summary>
        internal abstract void Rewind();

        internal float Eased(float p) => ease switch
        {
            Ease.InCubic => p * p * p,
            Ease.OutCubic => 1 - MathF.Pow(1 - p, 3),
            Ease.InOutCubic => p < 0.5f ? 4 * p * p * p : 1 - MathF.Pow(-2 * p + 2, 3) / 2,
            _ => p,
        };
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> apply;

        /// <summary>begin takes the start value and returns what applies an eased progress.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.roots.Add(this);
        }

        internal override void Goto(float time)
        {
            apply ??= begin();
            apply(Eased(duration <= 0 ? 1 : Math.Clamp(time / duration, 0, 1)));
        }

        internal override void Rewind() => apply?.Invoke(0);
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() => DOTween.roots.Add(this);

        public Sequence Append(Tween t) => Insert(lastStart = duration, t);
        /// <summary>Starts with the last appended tween.</summary>
        public Sequence Join(Tween t) => Insert(lastStart, t);
        Sequence Insert(float start, Tween t)
        {
            DOTween.roots.Remove(t);
            items.Add((start, t));
            // Only one loop of the nested tween counts toward the sequence's length here, and the
            // nested tween never repeats. DOTween plays a nested tween's finite loops inside the
            // sequence.
            duration = Math.Max(duration, start + t.duration);
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++) items[i] = (items[i].start + interval, items[i].tween);
            lastStart += interval;
            duration += interval;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        /// <summary>
        /// SetEase on a Sequence has no effect in this stub, because Goto never calls Eased;
        /// DOTween, by contrast, eases the sequence's whole timeline.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach (var (start, tween) in items.Where(i => time >= i.start && !i.tween.done))
            {
                tween.Goto(time - start);
                tween.done = time - start >= tween.duration;
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].tween.Rewind();
                items[i].tween.done = false;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> roots = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void KillAll()
        {
            foreach (var t in roots.ToList()) t.Kill();
        }

        /// <summary>Advances every playing tween; loops restart from the values taken at the first start.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (var t in roots.ToList().Where(t => !t.killed))
            {
                if (!t.started)
                {
                    t.started = true;
                    t.onStart?.Invoke();
                }
                t.elapsed += deltaTime;
                while (t.duration > 0 && t.elapsed >= t.duration && (t.loops < 0 || t.loopsDone + 1 < t.loops))
                {
                    t.Goto(t.duration);
                    t.elapsed -= t.duration;
                    t.loopsDone++;
                    t.Rewind();
                }
                t.Goto(Math.Min(t.elapsed, t.duration));
                if (t.loops >= 0 && t.elapsed >= t.duration)
                {
                    t.onComplete?.Invoke();
                    t.Kill();
                }
            }
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Safe on null; runs OnKill.</summary>
        public static void Kill(this Tween t)
        {
            if (t == null || t.killed) return;
            t.killed = true;
            DOTween.roots.Remove(t);
            t.onKill?.Invoke();
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, Action action) where T : Tween { t.onKill = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        public static Tweener DOAnchorPosX(this RectTransform t, float to, float duration) => new Tweener(t, duration, () =>
        {
            float from = t.anchoredPosition.x;
            return p => t.anchoredPosition = new Vector2(Lerp(from, to, p), t.anchoredPosition.y);
        });

        public static Tweener DOFade(this Graphic g, float to, float duration) => Fade(g, () => g.color, c => g.color = c, to, duration);
        public static Tweener DOFade(this Material m, float to, float duration) => Fade(m, () => m.color, c => m.color = c, to, duration);

        static Tweener Fade(object target, Func<Color> get, Action<Color> set, float to, float duration) => new Tweener(target, duration, () =>
        {
            float from = get().a;
            return p => { var c = get(); set(new Color(c.r, c.g, c.b, Lerp(from, to, p))); };
        });

        public static Tweener DOScale(this Transform t, float to, float duration) => new Tweener(t, duration, () =>
        {
            Vector3 from = t.localScale;
            return p => t.localScale = Lerp(from, Vector3.one * to, p);
        });

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) => new Tweener(t, duration, () =>
        {
            Vector3 from = t.position;
            return p => t.position = Lerp(from, to, p);
        });

        /// <summary>Fast: the shortest way round, normalised linear blend of the two rotations.</summary>
        public static Tweener DORotate(this Transform t, Vector3 euler, float duration, RotateMode mode = RotateMode.Fast) => new Tweener(t, duration, () =>
        {
            Quaternion from = t.rotation, to = Quaternion.Euler(euler);
            float sign = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w < 0 ? -1 : 1;
            return p =>
            {
                var q = new Quaternion(Lerp(from.x, sign * to.x, p), Lerp(from.y, sign * to.y, p), Lerp(from.z, sign * to.z, p), Lerp(from.w, sign * to.w, p));
                float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                t.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
            };
        });

        public static void DOKill(this Component target)
        {
            foreach (var t in DOTween.roots.Where(t => t.target == (object)target).ToList()) t.Kill();
        }
    }
}
