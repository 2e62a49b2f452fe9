/*
 * Two platform checks that both return false, plus the name of the Steamworks define symbol and
 * the path of steam_appid.txt relative to the project root.
 */
namespace SteamworksHelper
{
    public static class SteamworkUtils
    {
        public static bool IsSteamworkEnabled()
        {
            return false;
        }

        public static bool IsSteamDeck()
        {
            return false;
        }
    }

    public static class SteamworksConstants
    {
        public const string DisableDefineSymbol = "DISABLESTEAMWORKS";
        public const string SteamAppIdFilePath = "Assets/../steam_appid.txt";
    }
}
