// Stand-in for DOTween's shortcut methods (not available here): the ones the game calls, each a
// tween of one value of its target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale, p => target.localScale = Lerp(start, endValue, p));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            var start = Vector3.zero;
            // Each Euler angle is interpolated directly, so going from 350 to 10 turns 340 degrees
            // back through 180 in this stub. DOTween's default fast mode instead takes the
            // 20-degree way.
            return new Tweener(target, duration, () => start = target.localEulerAngles, p => target.localEulerAngles = Lerp(start, endValue, p));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        }

        internal static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// snapping rounds the position to whole units.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var start = Vector2.zero;
            return new Tweener(target, duration, () => start = target.anchoredPosition, p =>
            {
                var x = ShortcutExtensions.Lerp(start.x, endValue.x, p);
                var y = ShortcutExtensions.Lerp(start.y, endValue.y, p);
                target.anchoredPosition = snapping ? new Vector2((float)Math.Round(x), (float)Math.Round(y)) : new Vector2(x, y);
            });
        }

        /// <summary>
        /// Types the end text in, a share of its characters at a time.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            // The old text is dropped, so only a growing prefix of the end text shows. DOTween
            // instead keeps the rest of the old text after the typed part while it types.
            return new Tweener(target, duration, () => { }, p => target.text = endValue.Substring(0, (int)Math.Round(Math.Min(1f, p) * endValue.Length)));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var start = Color.white;
            return new Tweener(target, duration, () => start = target.color, p => target.color = new Color(
                ShortcutExtensions.Lerp(start.r, endValue.r, p), ShortcutExtensions.Lerp(start.g, endValue.g, p),
                ShortcutExtensions.Lerp(start.b, endValue.b, p), ShortcutExtensions.Lerp(start.a, endValue.a, p)));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(target, duration, () => start = target.alpha, p => target.alpha = ShortcutExtensions.Lerp(start, endValue, p));
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, p =>
            {
                var color = target.color;
                color.a = ShortcutExtensions.Lerp(start, endValue, p);
                target.color = color;
            });
        }
    }
}
