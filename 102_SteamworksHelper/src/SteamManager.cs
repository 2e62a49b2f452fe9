/*
 * A lazily created singleton tracks whether Steam has started, which user is signed in, and where
 * the save loads from. SetInitialized records the user id and sets the reactive flag. The returned
 * subscription waits for that flag, then points save storage at a per-user folder and loads. If
 * the flag stays false for two seconds, the save loads from whatever storage is current.
 */
using System;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace SteamworksHelper
{

    public class SteamManager
    {
        private static SteamManager _instance;

        public static SteamManager Instance => _instance ??= new SteamManager();
        
        private readonly ReactiveProperty<bool> _initialized = new();
        public IReadOnlyReactiveProperty<bool> Initialized => _initialized;
        public string SteamUserId64Bits { get; private set; } = null;

        /// <summary>
        /// For user id 42, this gives the local root data path followed by /UserSave/42.
        /// </summary>
        private static string GetUserRelatedSaveFolder(string userId) => ApplicationPaths.GetLocalRootDataPath() + "/UserSave/" + userId;

        public void SetInitialized(string steamUserId64Bits)
        {
            SteamUserId64Bits = steamUserId64Bits;
            _initialized.Value = true;
        }

        /// <summary>
        /// ReactiveProperty emits its current value on subscribe, so if SetInitialized already ran,
        /// loading happens at once; disposing cancels both the wait and the timeout.
        /// </summary>
        public IDisposable LoadSaveAfterSteamInitDisposable() =>
            _initialized
                .Where(init => init)
                .Take(1)
                .Timeout(TimeSpan.FromSeconds(2f))
                .Subscribe(
                    _ => { LoadGameSaveForSteamUser(SteamUserId64Bits); },
                    exception => { Singleton<SaveManager>.Instance.Load(); });

        public static void LoadGameSaveForSteamUser(string steamUserId64Bits)
        {
            SaveStorage.SetCurrent(new FileSystemSaveStorage(GetUserRelatedSaveFolder(steamUserId64Bits)));
            Singleton<SaveManager>.Instance.Load();
        }
    }
}
