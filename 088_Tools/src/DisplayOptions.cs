/*
 * Holds persisted display options and turns the SmallUIRatio string into a numeric aspect ratio.
 */
using System;
using UnityEngine;

namespace Tools {
public class DisplayOptions
{
    private static DisplayOptions _instance;
    public static DisplayOptions Instance => _instance ?? (_instance = new());

    public readonly FloatOption Brightness = new("brightness", 1, true);
    public readonly BoolOption WindowedMode = new("windowedMode", false);
    /// <summary>
    /// Defaults to 60 on mobile platforms and 90 elsewhere.
    /// </summary>
    public readonly IntOption FPS = new("fpsOption", Utils.IsMobilePlateform() ? 60 : 90, true);
    public readonly BoolOption VSyncEnabled = new("vsyncEnabled", false, true);
    /// <summary>
    /// The default is the index of the current resolution in Screen.resolutions, or -1 if it is not
    /// listed. ScreenResolutionApplier ignores out-of-range indices such as -1.
    /// </summary>
    public readonly IntOption Resolution = new("resolution", Array.IndexOf(Screen.resolutions, Screen.currentResolution), true);
    /// <summary>
    /// Defaults to an empty string, which GetSmallUIRatio maps to null.
    /// </summary>
    public readonly StringOption SmallUIRatio = new("smallUI2", "", true);

    public static class UIRatio
    {
        public const string None = "None";
        public const string Ratio_16_9 = "16:9";
        public const string Ratio_4_3 = "4:3";
        public const string Ratio_5_4 = "5:4";
        public const string Ratio_16_10 = "16:10";
    }

    /// <summary>
    /// Returns width over height for a known ratio string; for example, "16:9" gives about 1.778.
    /// "None", the empty default and any unknown text give null.
    /// </summary>
    public float? GetSmallUIRatio()
    {
        switch (SmallUIRatio.Value)
        {
            case UIRatio.Ratio_16_9:
                return 16f/9f;
            case UIRatio.Ratio_4_3:
                return 4f/3f;
            case UIRatio.Ratio_5_4:
                return 5f/4f;
            case UIRatio.Ratio_16_10:
                return 16f/10f;
            default:
                return null;
        }
    }
}
}
