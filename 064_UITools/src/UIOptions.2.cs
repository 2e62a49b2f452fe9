/*
 * Lazily creates one shared UIOptions instance, which holds a scroll sensitivity FloatOption built
 * from a key string, 3f and true.
 */
using Tools;
using UnityEngine;

namespace UITools
{
    public class UIOptions
    {
        private static UIOptions _instance;

        public static UIOptions Instance => _instance ?? (_instance = new UIOptions());

        public readonly FloatOption ScrollSensitivity = new FloatOption(
            "scrollSensitivity2",
            3f,
            true
        );
    }
}
