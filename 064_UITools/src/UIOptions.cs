/*
 * Holds UI-wide options, currently a scroll sensitivity FloatOption, behind a static instance
 * created on first access to Instance.
 */
using Tools;

namespace UITools
{
    public class UIOptions
    {
        private static UIOptions _instance;
        public static UIOptions Instance => _instance ?? (_instance = new UIOptions());
        
        public readonly FloatOption ScrollSensitivity = new FloatOption("scrollSensitivity2", 3, true);

        public UIOptions()
        {
        }
    }
}
