/*
 * Groups display settings as option fields on a shared instance created on first access. It also
 * turns the stored small-UI ratio string into a numeric aspect ratio. The ratio text lives in
 * SmallUIRatio, and GetSmallUIRatio matches it against the UIRatio constants.
 */
using System;
using UnityEngine;

namespace Tools
{
    public class DisplayOptions
    {
        private static DisplayOptions _instance;
        public static DisplayOptions Instance => _instance ??= new DisplayOptions();


        #region Static Util functions
        public static class UIRatio
        {
            public const string None = "None";
            public const string Ratio_16_9 = "16:9";
            public const string Ratio_4_3 = "4:3";
            public const string Ratio_5_4 = "5:4";
            public const string Ratio_16_10 = "16:10";
        }

        /// <summary>
        /// Returns the ratio of the small UI
        /// </summary>
        /// Null if ratio all screen
        public float? GetSmallUIRatio()
        {
            // Matches the stored string exactly, so "4:3" yields 4/3 ≈ 1.333. The empty default,
            // "None" and any unknown text fall to default and give null.
            switch (SmallUIRatio.Value)
            {
                case UIRatio.Ratio_16_9:
                    return 16.0f/9.0f;
                case UIRatio.Ratio_4_3:
                    return 4.0f/3.0f;
                case UIRatio.Ratio_5_4:
                    return 5.0f/4.0f;
                case UIRatio.Ratio_16_10:
                    return 16.0f/10.0f;
                default: //Ratio_None
                    return null;
            }
        }

        #endregion

        #region Options
        public readonly FloatOption Brightness = new FloatOption("brightness", 1f,true);
        public readonly BoolOption WindowedMode = new("windowedMode",false);
        /// <summary>
        /// Default is 60 when Utils.IsMobilePlateform(true) returns true, otherwise 90.
        /// </summary>
        public readonly IntOption FPS = new ("fpsOption", Utils.IsMobilePlateform(true)? 60: 90, true);
        /// <summary>
        /// Default is the index of the current resolution in Screen.resolutions, or -1 when
        /// Array.IndexOf finds no equal entry.
        /// </summary>
        public readonly IntOption Resolution = new ("resolution", Array.IndexOf(Screen.resolutions, Screen.currentResolution),true);
        public readonly StringOption SmallUIRatio = new StringOption("smallUI2", "",true);
        #endregion
    }
}
