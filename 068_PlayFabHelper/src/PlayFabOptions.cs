/*
 * Singleton holding the PlayFab on/off switch, a BoolOption that defaults to true; PlayFabManager
 * reads its value on every call.
 */
using Tools;

namespace PlayFabHelper
{
    public class PlayFabOptions
    {
        public readonly BoolOption PlayFabIsEnabled = new BoolOption("playfabServiceEnabled", true);
        private static PlayFabOptions _instance;

        public static PlayFabOptions Instance
        {
            get
            {
                return _instance ?? (_instance = new PlayFabOptions());
            }
        }
    }
}
