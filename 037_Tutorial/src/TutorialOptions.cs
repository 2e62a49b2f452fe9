/*
 * Lazily created single instance holding the tutorial's enable option, stored under the key
 * "tutoEnable".
 */
using Tools;

namespace Tutorial
{
    public class TutorialOptions
    {
        public static TutorialOptions Instance => _instance ?? (_instance = new TutorialOptions());
        private static TutorialOptions _instance = null;

        public readonly BoolOption Enable = new BoolOption("tutoEnable", true);

    }
}
