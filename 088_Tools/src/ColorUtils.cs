/*
 * Color helpers for white at a chosen alpha, conversion from 0–255 channels and random opaque
 * colors, plus a fixed palette of named colors built from 0–255 values.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tools
{
    public static class ColorUtils
    {
        /// <summary>
        /// White with zero alpha, that is (1, 1, 1, 0).
        /// </summary>
        public static readonly Color Invisible = Transparent(0);

        public static Color Transparent(float alpha)
        {
            return new Color(1, 1, 1, alpha);
        }

        public static Color From255(int r, int g, int b, int a = 255)
        {
            // Each channel is divided by 255f, so 255 maps to 1 and 128 to about 0.502. Values
            // outside 0–255 are not clamped here.
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static Color GetRandomColor()
        {
            // Each RGB channel is drawn from 0 to 1 inclusive, and alpha is fixed at 1.
            return new Color(Random.Range(0f, 1), Random.Range(0f,1), Random.Range(0f, 1), 1);
        }
    }

    /// <summary>
    /// Sixteen named colors, each built with From255 and fully opaque because a defaults to 255.
    /// </summary>
    public static class DB16ColorPalette
    {
        public static readonly Color VeryDarkViolet = ColorUtils.From255(20, 12, 28);
        public static readonly Color ShadowyLavender = ColorUtils.From255(68, 36, 52);
        public static readonly Color Flint = ColorUtils.From255(133, 149, 161);
        public static readonly Color RegentGrey = ColorUtils.From255(78, 74, 78);
        public static readonly Color Peppermint = ColorUtils.From255(222, 238, 214);
        public static readonly Color RedEarth = ColorUtils.From255(133, 76, 48);
        public static readonly Color RootBeer = ColorUtils.From255(117, 113, 97);
        public static readonly Color FadedRed = ColorUtils.From255(208, 70, 72);
        public static readonly Color Bronze = ColorUtils.From255(210, 125, 44);
        public static readonly Color BirthdaySuit = ColorUtils.From255(210, 170, 153);
        public static readonly Color Banana = ColorUtils.From255(218, 212, 94);
        public static readonly Color DeepKoamaru = ColorUtils.From255(48, 52, 109);
        public static readonly Color Indigo = ColorUtils.From255(89, 125, 206);
        public static readonly Color CadetBlue = ColorUtils.From255(109, 194, 202);
        public static readonly Color HunterGreen = ColorUtils.From255(52, 101, 36);
        public static readonly Color Leaf = ColorUtils.From255(109, 170, 44);
    }
}
