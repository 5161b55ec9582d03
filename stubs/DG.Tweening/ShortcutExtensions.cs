// Stand-in for DOTween's shortcut extensions: DOMove, DOScale, DOFade ... on Unity components, and DOKill / DOComplete by target.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            var found = TweenManager.ByTarget(target);
            foreach (Tween t in found) t.DoComplete(withCallbacks);
            return found.Count;
        }

        /// <summary>
        /// The shakes move the world position here; DOTween's DOShakePosition shakes localPosition,
        /// so results differ under a parent that is moved, turned or scaled.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return TweenManager.Make(target, duration, () => start = target.position,
                f => target.position = Snap(TweenManager.Lerp(start, endValue, f), snapping));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0;
            return TweenManager.Make(target, duration, () => start = target.position.x, f =>
            {
                Vector3 p = target.position;
                p.x = Snap(TweenManager.Lerp(start, endValue, f), snapping);
                target.position = p;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0;
            return TweenManager.Make(target, duration, () => start = target.position.y, f =>
            {
                Vector3 p = target.position;
                p.y = Snap(TweenManager.Lerp(start, endValue, f), snapping);
                target.position = p;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return TweenManager.Make(target, duration, () => start = target.localPosition,
                f => target.localPosition = Snap(TweenManager.Lerp(start, endValue, f), snapping));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0;
            return TweenManager.Make(target, duration, () => start = target.localPosition.y, f =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(TweenManager.Lerp(start, endValue, f), snapping);
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenManager.Make(target, duration, () => start = target.localScale,
                f => target.localScale = TweenManager.Lerp(start, endValue, f));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast turns each axis the short way; FastBeyond360 turns through the whole angle given.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            return TweenManager.Make(target, duration, () =>
            {
                start = target.eulerAngles;
                if (mode == RotateMode.Fast)
                    end = new Vector3(Near(start.x, endValue.x), Near(start.y, endValue.y), Near(start.z, endValue.z));
            }, f => target.rotation = Quaternion.Euler(TweenManager.Lerp(start, end, f)));
        }

        // Random jolts in the x/y plane, vibrato per second, fading out when asked, back at the start at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Vector3[] path = null;
            return TweenManager.Make(target, duration, () =>
            {
                start = target.position;
                path = ShakePath(duration, strength, vibrato, randomness, fadeOut);
            }, f => target.position = Snap(start + OnPath(path, f), snapping));
        }

        // Random turns about z, as for the position shake.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Vector3[] path = null;
            return TweenManager.Make(target, duration, () =>
            {
                start = target.eulerAngles;
                path = ShakePath(duration, strength, vibrato, randomness, fadeOut);
            }, f => target.rotation = Quaternion.Euler(start + new Vector3(0, 0, OnPath(path, f).x)));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0;
            return TweenManager.Make(target, duration, () => start = target.alpha,
                f => target.alpha = TweenManager.Lerp(start, endValue, f));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0;
            return TweenManager.Make(target, duration, () => start = target.color.a, f =>
            {
                Color c = target.color;
                c.a = TweenManager.Lerp(start, endValue, f);
                target.color = c;
            });
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            float start = 0;
            return TweenManager.Make(target, duration, () => start = target.color.a, f =>
            {
                Color c = target.color;
                c.a = TweenManager.Lerp(start, endValue, f);
                target.color = c;
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = 0;
            endValue = Math.Clamp(endValue, 0f, 1f);
            return TweenManager.Make(target, duration, () => start = target.fillAmount,
                f => target.fillAmount = TweenManager.Lerp(start, endValue, f));
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }

        static float Snap(float v, bool snapping)
        {
            return snapping ? MathF.Round(v) : v;
        }

        static float Near(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return from + d;
        }

        // Offsets from the start: zero first and last, each jolt turned about half a turn
        // (give or take randomness degrees) from the one before.
        static Vector3[] ShakePath(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var path = new Vector3[n + 2];
            double angle = TweenManager.random.NextDouble() * 360;
            for (int i = 1; i <= n; i++)
            {
                angle += 180 + (TweenManager.random.NextDouble() * 2 - 1) * randomness;
                float size = strength * (fadeOut ? (float)(n - i + 1) / n : 1f);
                double rad = angle * Math.PI / 180;
                path[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0);
            }
            return path;
        }

        static Vector3 OnPath(Vector3[] path, float f)
        {
            if (f >= 1f) return Vector3.zero;
            float x = Math.Max(f, 0f) * (path.Length - 1);
            int i = (int)x;
            return TweenManager.Lerp(path[i], path[i + 1], x - i);
        }
    }
}
