/*
 * Lazily created single instance that exposes the boolean option controlling whether the survey
 * button is shown.
 */
using Tools;

namespace Survey
{
    public class SurveyOptions
    {
        private static SurveyOptions _instance;

        public static SurveyOptions Instance => _instance ?? (_instance = new SurveyOptions());

        public readonly BoolOption
            ShowSurveyButton = new BoolOption("showSurveyButton", true, false);
    }
}
