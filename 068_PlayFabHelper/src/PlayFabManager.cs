/*
 * Lazily created singleton that is the single entry point for PlayFab calls and delegates each one
 * to a dedicated service. Almost every request goes through LoginIfNeededAndDo. While PlayFab is
 * disabled that yields a single default (null) result; when logged in it passes the request
 * through; otherwise it logs in with the custom id, waits a second, then runs the request. Callers
 * must therefore treat a null result as "nothing was done". The custom id comes from
 * PlayFabCredentialSaveDataHolder via SetCustomId.
 */
using System;
using Analytics;
using Analytics.Enums;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.DataModels;
using Tools;
using UniRx;

namespace PlayFabHelper
{
    public class PlayFabManager
    {
        /// <summary>
        /// Seconds waited between a fresh login and the request that needed it.
        /// </summary>
        private const float DelayAfterLoginPerformAction = 1;

        private static PlayFabManager _instance;

        private string _customId;

        private readonly PlayFabLoginService _login = new PlayFabLoginService();
        private readonly PlayFabLeaderboardService _leaderboard = new PlayFabLeaderboardService();
        private readonly PlayFabDisplayNameService _displayName = new PlayFabDisplayNameService();
        private readonly PlayFabDeleteAccountService _deleteAccount = new PlayFabDeleteAccountService();
        private readonly PlayFabPlayerDataService _playerData = new PlayFabPlayerDataService();
        private readonly PlayFabEmailCredentialsService _emailCredential = new PlayFabEmailCredentialsService();
        private readonly PlayFabDownloadFileService _fileDownloader = new PlayFabDownloadFileService();
        private readonly PlayFabUploadFileService _fileUploader = new PlayFabUploadFileService();
        private readonly PlayFabAccountInfoService _accountInfo = new PlayFabAccountInfoService();
        private readonly PlayFabRecoveryEmailService _recoveryService = new PlayFabRecoveryEmailService();


        public static PlayFabManager Instance
        {
            get { return _instance ?? (_instance = new PlayFabManager()); }
        }

        public IObservable<PlayFabError> OnLeaderboardUpdatedError => _leaderboard.OnLeaderboardUpdatedError;
        public IObservable<UpdatePlayerStatisticsResult> OnLeaderboardUpdateSuccess => _leaderboard.OnLeaderboardUpdateSuccess;
        

        public string PlayerId
        {
            get
            {
                if (!IsEnabled)
                {
                    // Empty while disabled, whatever the login service holds.
                    return "";
                }
                return _login.PlayerId;
            }
        }

        private bool IsLoggedIn
        {
            get
            {
                return _login.IsLoggedIn;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return PlayFabOptions.Instance.PlayFabIsEnabled.Value;
            }
        }

        internal void SetCustomId(string customId)
        {
            // Logs out on a new id or an empty one, so a session never outlives the id it was made
            // with; setting the same non-empty id keeps the session.
            if (_customId != customId || string.IsNullOrEmpty(customId))
            {
                Logout();
            }
            _customId = customId;
        }

        public void Logout()
        {
            _login.Logout();
        }

        private IObservable<LoginResult> Login()
        {
            if (!IsEnabled)
            {
                // Disabled is reported as a null result, not as an error.
                return Observable.Return<LoginResult>(null);
            }

            if (_customId.IsNullOrEmpty())
            {
                // A missing custom id fails the observable, and this error reaches every request
                // routed through LoginIfNeededAndDo.
                return Observable.Throw<LoginResult>(new Exception("Cannot connect to PlayFab, no Custom id set."));
            }
            return _login.LoginWithCustomIDObservable(_customId);
        }

        public IObservable<LoginResult> LoginIfNeeded()
        {
            return IsLoggedIn ? Observable.Return<LoginResult>(null) : Login();
        }

        public IObservable<LoginResult> LoginWithEmail(string email, string password)
        {
            if (!IsEnabled)
            {
                return Observable.Return<LoginResult>(null);
            }

            // Missing email or password also yields a null result rather than an error.
            if (email.IsNullOrEmpty() || password.IsNullOrEmpty())
            {
                return Observable.Return<LoginResult>(null);
            }
            return _login.LoginWithEmailObservable(email, password);
        }

        

        #region Email

        public IObservable<SendAccountRecoveryEmailResult> SendAccountRecoveryEmail(string email)
        {
            var observable = _recoveryService.SendAccountRecoveryEmail(email);
            return LoginIfNeededAndDo(observable);
        }

        public IObservable<GetAccountInfoResult> GetAccountInfo()
        {
            var observable = _accountInfo.GetAccountInfo();
            return LoginIfNeededAndDo(observable);
        }

        public IObservable<AddUsernamePasswordResult> AddEmailAndPassword(string email, string password, string username = "")
        {
            var observable = _emailCredential.AddEmailAndPasswordObservable(email, password, username);
            return LoginIfNeededAndDo(observable);
        }

        public IObservable<ExecuteCloudScriptResult> DeleteMasterPlayerObservable()
        {
            // Do runs on each result: after deletion every leaderboard is marked dirty and the
            // session is ended.
            var observable = _deleteAccount.DeletePlayerAccountObservable().Do(_ =>
            {
                MarkAllLeadboardsAsDirty();
                Logout();
            });
            return LoginIfNeededAndDo(observable);
        }
        #endregion


        #region File Uploader
        public IObservable<FinalizeFileUploadsResponse> UploadFile(string fileName, byte[] fileContent, int profileVersion)
        {
            return LoginIfNeededAndDo(_fileUploader.UploadFile(fileName, fileContent, profileVersion));
        }
        #endregion


        #region File Downloader
        public IObservable<GetFilesResponse> GetCloudFilesMetadata()
        {
            return LoginIfNeededAndDo(_fileDownloader.GetFilesObservable());
        }

        public IObservable<byte[]> DownloadFile(string url)
        {
            return LoginIfNeededAndDo(_fileDownloader.DownloadFileObservable(url));
        }
        #endregion

        #region DisplayName

        public IObservable<UpdateUserTitleDisplayNameResult> SetDisplayName(string displayName)
        {
            return LoginIfNeededAndDo(_displayName.SetDisplayNameObservable(displayName));
        }

        #endregion

        #region UserData
        public IObservable<string> GetPlayerData(string playerId, string key, float cacheRefreshSec = -1)
        {
            // Reduces the result to the stored string, giving null when there is no result, no
            // entry for the key, or a null record.
            var observable = _playerData.GetPlayerData(playerId, key, cacheRefreshSec).Select(result =>
            {
                if (result == null)
                {
                    return null;
                }

                if (!result.Data.TryGetValue(key, out var userDataRecord))
                {
                    return null;
                }
                return userDataRecord == null ? null : userDataRecord.Value;
            });
            return LoginIfNeededAndDo(observable);
        }

        public IObservable<UpdateUserDataResult> UpdatePlayerData(string key, string value, bool isPublic)
        {
            if (!IsEnabled)
            {
                return Observable.Return<UpdateUserDataResult>(null);
            }

            // Not routed through LoginIfNeededAndDo: the player id must come from the login
            // result, and no delay is added.
            if (!IsLoggedIn)
            {
                return Login().ContinueWith(loginResult =>
                {
                    return _playerData.UpdatePlayerData(loginResult.PlayFabId, key, value, isPublic);
                });
            }

            return _playerData.UpdatePlayerData(PlayerId, key, value, isPublic);
        }

        #endregion

        #region Leaderboard
        public IObservable<GetLeaderboardAroundPlayerResult> GetLeaderboardAroundPlayer(string key, int maxResults)
        {
            return LoginIfNeededAndDo(_leaderboard.GetLeaderboardAroundPlayer(key, maxResults));
        }

        public IObservable<GetLeaderboardResult> GetLeaderboard(string key, int maxResults, int startPosition = 0)
        {
            return LoginIfNeededAndDo(_leaderboard.GetLeaderboard(key, maxResults, startPosition));
        }

        public IObservable<UpdatePlayerStatisticsResult> SendLeaderboardScore(LeaderboardData leaderboard, int score)
        {
            return LoginIfNeededAndDo(_leaderboard.SendLeaderboardScore(leaderboard, score));
        }

        public void MarkLeaderboardDirty(string key)
        {
            _leaderboard.MarkAsDirty(key);
        }
        
        public void MarkAllLeadboardsAsDirty()
        {
            _leaderboard.MarkAsDirty();
        }
        #endregion

        private IObservable<T> LoginIfNeededAndDo<T>(IObservable<T> observable)
        {
            if (!IsEnabled)
            {
                // default(T) is null for the reference result types used here.
                return Observable.Return<T>(default(T));
            }
            if (IsLoggedIn)
            {
                return observable;
            }
            // The login result is discarded; only a successful login lets the original request
            // run.
            return Login().Delay(TimeSpan.FromSeconds(DelayAfterLoginPerformAction)).ContinueWith(_ => observable);
        }
    }
}
