using System;
using System.Collections.Generic;
using UnityEngine;

namespace IXNETEC
{
    /// <summary>
    /// The texts the views show for numbers and times, and the size helpers of their images.
    /// </summary>
    public static class Converters
    {
        private static readonly string[] NumberUnits = { "", "K", "M", "B", "T" };

        /// <summary>
        /// Whole numbers below 1,000 as they are; above, in thousands (K), millions (M), billions
        /// (B) or trillions (T) with up to two decimals, rounded: 1,234,567 gives "1.23M".
        /// </summary>
        public static string ShortenNumberText(this long number)
        {
            return ShortenNumber(number, Math.Round);
        }

        /// <summary>
        /// As ShortenNumberText, but cut down instead of rounded, so a count short of its target
        /// never shows as reached: 999,999 gives "999.99K".
        /// </summary>
        public static string FloorNumberText(long number)
        {
            return ShortenNumber(number, Math.Floor);
        }

        private static string ShortenNumber(long number, Func<double, double> round)
        {
            var unit = 0;
            var value = (double)number;
            while (Math.Abs(round(value * 100) / 100) >= 1000 && unit < NumberUnits.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            return (round(value * 100) / 100).ToString(unit == 0 ? "0" : "0.##") + NumberUnits[unit];
        }

        /// <summary>
        /// Up to two decimals: 12.5f gives "12.5".
        /// </summary>
        public static string FloatText(float number)
        {
            return number.ToString("0.##");
        }

        /// <summary>
        /// A span in days, hours, minutes and seconds, largest first, leaving out the units that
        /// are 0: short units ("1h 30m"), or with fullUnit the words ("1 hour 30 minutes"). A
        /// maxUnits above 0 keeps only that many of the largest units.
        /// </summary>
        public static string UnitTimerText(this int seconds, bool fullUnit = false, int maxUnits = 0)
        {
            var sizes = new[] { 86400, 3600, 60, 1 };
            var shortUnits = new[] { "d", "h", "m", "s" };
            var fullUnits = new[] { "day", "hour", "minute", "second" };
            var parts = new List<string>();
            for (var i = 0; i < sizes.Length && (maxUnits <= 0 || parts.Count < maxUnits); i++)
            {
                var amount = seconds / sizes[i];
                seconds %= sizes[i];
                if (amount > 0 || (i == sizes.Length - 1 && parts.Count == 0))
                    parts.Add(fullUnit ? amount + " " + fullUnits[i] + (amount == 1 ? "" : "s") : amount + shortUnits[i]);
            }
            return string.Join(" ", parts);
        }

        /// <summary>
        /// A countdown clock: "1:05" for 65 seconds, "1:01:05" from an hour up.
        /// </summary>
        public static string TimerText(int seconds)
        {
            var time = TimeSpan.FromSeconds(seconds);
            return time.TotalHours >= 1 ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
                : string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
        }

        /// <summary>
        /// The size that fits the sprite into maxWidth x maxHeight keeping its shape.
        /// </summary>
        public static Vector2 GetSpriteResize(this Sprite sprite, float maxWidth, float maxHeight)
        {
            var width = sprite.textureRect.width;
            var height = sprite.textureRect.height;
            var scale = Math.Min(maxWidth / width, maxHeight / height);
            return new Vector2(width * scale, height * scale);
        }

        public static void SetSize(this RectTransform rectTransform, Vector2 size)
        {
            rectTransform.sizeDelta = size;
        }

        public static float GetWidth(this RectTransform rectTransform)
        {
            return rectTransform.rect.width;
        }

        public static float GetHeight(this RectTransform rectTransform)
        {
            return rectTransform.rect.height;
        }
    }
}
