/*
 * Keeps one shared instance, created on first access, that exposes a read-only reactive readiness
 * flag and the Steam user ID.
 */
using UniRx;

namespace SteamworksHelper
{
    public class SteamManager
    {
        private static SteamManager _instance;
        public static SteamManager Instance => _instance ?? (_instance = new SteamManager());

        public IReadOnlyReactiveProperty<bool> Initialized => _initialized;
        public string SteamUserId64Bits { get; private set; }
        private readonly ReactiveProperty<bool> _initialized = new ReactiveProperty<bool>();

        public void SetInitialized(string steamUserId64Bits)
        {
            SteamUserId64Bits = steamUserId64Bits;
            // Raised only after the ID is stored, so subscribers reacting to true can already read
            // SteamUserId64Bits.
            _initialized.Value = true;
        }
    }
}
