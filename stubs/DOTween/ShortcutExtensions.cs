// Stand-in for DOTween (Demigiant): the DO... shortcuts on Transform, RectTransform, SpriteRenderer and Image.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, endValue, duration, L);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            To(target, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, L);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            To(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, L);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To(target, () => target.position, v => target.position = snapping ? Round(v) : v, endValue, duration, L);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, () => target.position.y, y => { Vector3 p = target.position; p.y = snapping ? Mathf.Round(y) : y; target.position = p; }, endValue, duration, L);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = snapping ? Mathf.Round(y) : y; target.localPosition = p; }, endValue, duration, L);

        // Fast turns each axis the short way to the end angles; FastBeyond360 goes to them as given (-360 is a full turn).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, L,
                mode == RotateMode.Fast ? (from, end) => new Vector3(from.x + Turn(end.x - from.x), from.y + Turn(end.y - from.y), from.z + Turn(end.z - from.z)) : null);

        // The scale swings around where it was, by `punch`, with dying strength, and ends where it was.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = default;
            int halfWaves = Math.Max(2, (int)(vibrato * duration));
            elasticity = Mathf.Clamp01(elasticity);
            var t = new Tweener(target, duration, () => from = target.localScale, p =>
            {
                float s = (float)Math.Sin(p * halfWaves * Math.PI);
                if (s < 0f) s *= elasticity;
                target.localScale = L(from, from + punch, s * (1f - p));
            });
            return TweenManager.Add(t);
        }

        // A Catmull-Rom curve from the current position through the points, walked at even speed
        // (each segment measured in `resolution` steps). The path mode only matters for orientation, which no caller sets.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10)
        {
            // pathType is ignored in this stub and the path is always a Catmull-Rom curve, unlike
            // DOTween, where PathType.Linear moves along straight lines between the points.
            var points = new List<Vector3>();
            var lengths = new List<float>();
            var t = new Tweener(target, duration, () =>
            {
                var wps = new List<Vector3> { target.position };
                wps.AddRange(path);
                int res = Math.Max(1, resolution);
                for (int i = 0; i < wps.Count - 1; i++)
                {
                    Vector3 a = wps[Math.Max(i - 1, 0)], b = wps[i], c = wps[i + 1], d = wps[Math.Min(i + 2, wps.Count - 1)];
                    for (int k = 0; k < res; k++) points.Add(CatmullRom(a, b, c, d, (float)k / res));
                }
                points.Add(wps[wps.Count - 1]);
                lengths.Add(0f);
                for (int i = 1; i < points.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
            }, p =>
            {
                if (points.Count < 2) { target.position = points[0]; return; }
                float at = Mathf.Clamp01(p) * lengths[lengths.Count - 1];
                int j = 1;
                while (j < points.Count - 1 && lengths[j] < at) j++;
                float seg = lengths[j] - lengths[j - 1];
                target.position = L(points[j - 1], points[j], seg > 0f ? (at - lengths[j - 1]) / seg : 1f);
            });
            return TweenManager.Add(t);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            To(target, () => target.sizeDelta, v => target.sizeDelta = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration, L);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, L);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, L);

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, endValue, duration, L);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            To(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration, L);

        // A tween of one value from where it is when the tween starts (or, after From(), from the end value back to where it was).
        // `resolve` turns the start and the asked end into the end actually reached.
        private static Tweener To<T>(object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> resolve = null)
        {
            T from = default, to = endValue;
            var t = new Tweener(target, duration, () =>
            {
                from = get();
                if (resolve != null) to = resolve(from, endValue);
            }, p => set(lerp(from, to, p)));
            t.makeFrom = () =>
            {
                T now = get();
                from = endValue;
                to = resolve != null ? resolve(endValue, now) : now;
                set(from);
            };
            return TweenManager.Add(t);
        }

        private static float L(float a, float b, float p) => a + (b - a) * p;

        private static Vector2 L(Vector2 a, Vector2 b, float p) => new Vector2(L(a.x, b.x, p), L(a.y, b.y, p));

        private static Vector3 L(Vector3 a, Vector3 b, float p) => new Vector3(L(a.x, b.x, p), L(a.y, b.y, p), L(a.z, b.z, p));

        private static Color L(Color a, Color b, float p) => new Color(L(a.r, b.r, p), L(a.g, b.g, p), L(a.b, b.b, p), L(a.a, b.a, p));

        private static Vector3 Round(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));

        // An angle difference brought into (-180, 180].
        private static float Turn(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta <= -180f) delta += 360f;
            return delta;
        }

        private static Vector3 CatmullRom(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            float F(float pa, float pb, float pc, float pd) =>
                0.5f * (2f * pb + (pc - pa) * t + (2f * pa - 5f * pb + 4f * pc - pd) * t2 + (3f * pb - pa - 3f * pc + pd) * t3);
            return new Vector3(F(a.x, b.x, c.x, d.x), F(a.y, b.y, c.y, d.y), F(a.z, b.z, c.z, d.z));
        }
    }
}
