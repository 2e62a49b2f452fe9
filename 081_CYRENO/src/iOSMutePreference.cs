/*
 * Stores whether the iOS silent-mode check should run, as 1 or 0 under a single local preference
 * key.
 */
using Tools;

public static class iOSMutePreference
{
    private const string PlayerPrefKey = "iOSMuteCheck";
    private const bool Default = true;
    
    public static void SetCheckPreference(bool enable)
    {
        LocalPrefs.Instance.SetInt(PlayerPrefKey, enable ? 1 : 0);
    }

    public static bool ShouldCheck()
    {
        // With no stored value, the check defaults to on.
        if (!LocalPrefs.Instance.HasKey(PlayerPrefKey))
        {
            return Default;
        }
        
        return LocalPrefs.Instance.GetInt(PlayerPrefKey) == 1;
    }
}
