/*
 * Drives an email-and-password login form that, once signed in, either restores a local save or
 * fetches the player's cloud save. The setters store the typed values in reactive properties and
 * refresh each field's error text, and IsProcessAvailable combines both values with the busy flag.
 * Process logs out and then logs in by email. Login errors become field messages or are reported,
 * with one retry on InvalidParams. On success it shows the loading screen and reads the account
 * info. It then loads the local save slot whose credential data matches the account's custom ID,
 * or creates a new slot and downloads the cloud save into it. Any failure in that flow stops the
 * loading screen and logs out.
 */
using PlayFab;
using PlayFab.ClientModels;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using System.Collections.Generic;
using SaveSystem;
using System.IO;
using System.Linq;
using ErrorSystem;
using UnityEngine.Events;

namespace PlayFabHelper.Views
{
    public class EmailCloudSaveLoginDataContainer : MonoBehaviour, IEmailInputHandler, IPasswordInputHandler, IProcessor
    {
        /// <summary>
        /// Error code carried by the BasicError that is raised when a cloud download reports
        /// failure.
        /// </summary>
        private const int ErrorDuringDownloadCode = 31;
        [SerializeField] private PlayFabCredentialSaveDataHolder _credentialSavedData = default;
        [SerializeField] private PlayFabCloudSaveDataHolder _cloudSavedData = default;
        [SerializeField] private BaseVersioning _saveVersioning = default;
        [SerializeField, Tooltip("List of status handled somewhere else in the app. Will not notify error for those status.")] private CloudSaveDownloadStatus[] _alreadyHandledErrorStatus = default;

        [Header("Errors")]
        [SerializeField] private ErrorData _emailNotValidError = default;
        [SerializeField] private ErrorData _wrongCredentialsError = default;
        [SerializeField] private ErrorData _emailNotLinkedError = default;
        [SerializeField] private GameText _passwordNotValidErrorText = default;
        [SerializeField] private GameText _errorDuringDownloadText = default;
        [SerializeField] private ErrorData _unknownError = default;

        /// <summary>
        /// The field values and their error texts start as empty strings, so the Length checks
        /// below work before any input arrives.
        /// </summary>
        private readonly ReactiveProperty<string> _email = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<string> _emailError = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<string> _password = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<string> _passwordError = new ReactiveProperty<string>("");
        /// <summary>
        /// True while a login request is pending; it forces IsProcessAvailable to false for the
        /// duration.
        /// </summary>
        private readonly ReactiveProperty<bool> _isProcessing = new ReactiveProperty<bool>();
        private readonly Subject<Unit> _successEvent = new Subject<Unit>();
        /// <summary>
        /// Holds the current login subscription. Assigning a new one disposes the previous one, so
        /// only the latest request's callbacks run.
        /// </summary>
        private readonly SerialDisposable _requestDisposable = new SerialDisposable();

        public IReadOnlyReactiveProperty<string> EmailProperty => _email;
        public IReadOnlyReactiveProperty<string> EmailError => _emailError;
        public IReadOnlyReactiveProperty<string> PasswordProperty => _password;
        public IReadOnlyReactiveProperty<string> PasswordError => _passwordError;
        public System.IObservable<Unit> SuccessEvent => _successEvent;

        public string Email => _email.Value;
        public string Password => _password.Value;

        public IReadOnlyReactiveProperty<bool> IsProcessAvailable
        { 
            get
            {
                // Re-evaluated whenever the email, the password or the busy flag changes. For
                // example, a valid address with the password "abc12" stays false because the
                // password is under six characters.
                return Observable.CombineLatest(_email, _password, _isProcessing, (e, p, r) => IsEmailValid(e) && IsPasswordValid(p) && !r)
                                 .ToReadOnlyReactiveProperty();
            }
        }

        private void Awake()
        {
            // Ties the request subscription's lifetime to this GameObject, so a pending login is
            // disposed when the object is destroyed.
            _requestDisposable.AddTo(gameObject);
        }

        #region Process
        public void Process()
        {
            Login();
        }
        #endregion

        #region Login
        /// <summary>
        /// attempt is 0 for the user's call and 1 for the single automatic retry after
        /// InvalidParams.
        /// </summary>
        private void Login(int attempt = 0)
        {
            _isProcessing.Value = true;

            PlayFabManager.Instance.Logout(); //To be sure we do not reuse other credentials
            
            // DoOnCancel clears the busy flag if this subscription is disposed before it finishes,
            // for example when a newer request replaces it or when the object is destroyed.
            _requestDisposable.Disposable = PlayFabManager.Instance.LoginWithEmail(Email, Password)
                                                                   .DoOnCancel(() => _isProcessing.Value = false)
                                                                   .Subscribe(OnLoginSucceded, (error) => OnLoginException(error, attempt));
        }

        private void OnLoginSucceded(LoginResult result)
        {
           _isProcessing.Value = false;

            // A null result ends quietly: the busy flag is already cleared and no cloud-save
            // loading starts.
            if (result == null)
            {
                return;
            }

            LoadCloudSaveDataAfterLogin(result);
        }

        private void OnLoginException(System.Exception exception, int attempt)
        {
            _isProcessing.Value = false;
            
            // Known PlayFab codes become inline field messages and return without a global error.
            // Everything else, including exceptions that are not PlayFab errors, reaches
            // ErrorManager.
            if (exception is PlayFabCustomError errorResult)
            {
                var error = errorResult.PlayFabError;

                switch (error.Error)
                {
                    case PlayFabErrorCode.AccountNotFound:
                        _emailError.Value = _emailNotLinkedError.Text;
                        return;
                    case PlayFabErrorCode.InvalidEmailAddress:
                        _emailError.Value = _emailNotValidError.Text;
                        return;
                    case PlayFabErrorCode.InvalidEmailOrPassword:
                        _passwordError.Value = _wrongCredentialsError.Text;
                        return;
                    case PlayFabErrorCode.InvalidParams:
                        // Retried exactly once: the first InvalidParams calls Login(1), which logs
                        // out and sends the request again. A second InvalidParams breaks out of
                        // the switch and is reported.
                        if (attempt == 0)
                        {
                            attempt++;
                            Login(attempt);
                            return;
                        }
                        break;
                }
            }

            ErrorManager.Instance.NotifyError(exception);
        }
        #endregion

        #region After login
        private void LoadCloudSaveDataAfterLogin(LoginResult result)
        {
            // Within this class the loading screen is stopped only through
            // OnLoadingFlowInterrupted, which every failed or cancelled step below calls.
            SingletonFromAsset<LoadingScreen>.Instance.StartLoading();

            // Take(1) handles only the first account-info result. The subscription is disposed
            // with the GameObject, and a cancel before that result still stops loading and logs
            // out.
            PlayFabManager.Instance.GetAccountInfo()
                                   .Take(1)
                                   .DoOnCancel(OnLoadingFlowInterrupted)
                                   .Subscribe(OnAccountInfoGot, OnErrorDuringLoadingFlow)
                                   .AddTo(gameObject);
        }

        private void OnAccountInfoGot(GetAccountInfoResult accountInfo)
        {
            if (accountInfo == null)
            {
                ErrorManager.Instance.NotifyError(_unknownError);
                OnLoadingFlowInterrupted();
                return;
            }

            // The account's custom ID is the key that matches this account to an existing local
            // save slot.
            string customId = accountInfo.AccountInfo.CustomIdInfo.CustomId;
            // A new slot, when one is needed, is generated under the parent of the current save
            // directory.
            string saveParentFolder = FileUtils.GetParentDirectory(_credentialSavedData.GetCurrentSaveDirectory());

            string existingSaveFolder = GetAlreadyExistingSaveFolderForId(customId, saveParentFolder);
            if (!string.IsNullOrEmpty(existingSaveFolder))
            {
                SaveManager.Instance.LoadFromFullDirectory(existingSaveFolder);
            }
            else
            {
                GenerateNewSaveFolderAndDownloadFiles(accountInfo.AccountInfo, saveParentFolder);
            }
        }

        /// <summary>
        /// Scans every save slot, skipping slots with no readable credential data. Returns the
        /// first slot whose C value equals customId, or an empty string when none does.
        /// </summary>
        private string GetAlreadyExistingSaveFolderForId(string customId, string saveParentFolder)
        {
            foreach (var saveFolder in SaveManager.Instance.GetSaveSlots())
            {
                var data = _credentialSavedData.ReadData(saveFolder);
                if (data == null)
                {
                    continue;
                }
                if (data.C == customId)
                {
                    return saveFolder;
                }
            }
            return "";
        }

        private void GenerateNewSaveFolderAndDownloadFiles(UserAccountInfo accountInfo, string saveParentFolder)
        {
            // The new slot's path feeds the next three steps in order: the version file, then the
            // credential data from the account, then the cloud download into the same folder.
            string saveSlotFolder = SaveManager.Instance.GenerateNewSaveSlot(saveParentFolder);

            _saveVersioning.RefreshVersionFile(saveSlotFolder);

            _credentialSavedData.WriteFromAccountInfo(saveSlotFolder, accountInfo);

            _cloudSavedData.DownloadFromTheCloud(saveSlotFolder, true)
                           .Subscribe((result) => OnDownloadCompleted(result, saveSlotFolder), OnErrorDuringLoadingFlow)
                           .AddTo(gameObject);
        }

        private void OnErrorDuringLoadingFlow(System.Exception exception)
        {
            ErrorManager.Instance.NotifyError(exception);
            OnLoadingFlowInterrupted();
        }
        
        /// <summary>
        /// Shared exit for every failed or cancelled loading step. It hides the loading screen and
        /// logs out, so no half-finished session remains.
        /// </summary>
        private void OnLoadingFlowInterrupted()
        {
            SingletonFromAsset<LoadingScreen>.Instance.StopLoading();
            PlayFabManager.Instance.Logout();
        }

        private void OnDownloadCompleted(CloudSaveDownloadResult result, string saveFolder)
        {
            if (result.Success)
            {
                // A successful download loads the new slot, passing two extra flags that the
                // existing-slot load does not pass.
                SaveManager.Instance.LoadFromFullDirectory(saveFolder, false, true);
            }
            else
            {
                // The #ERROR marker in the configured text is replaced with the status enum's
                // name.
                string errorText = _errorDuringDownloadText.Replace("#ERROR", result.Status.ToString());
                // Statuses listed in _alreadyHandledErrorStatus are not reported here, and a null
                // or empty list means every failure is reported. The loading flow is interrupted
                // in both cases.
                if (_alreadyHandledErrorStatus.IsNullOrEmpty() || !_alreadyHandledErrorStatus.Contains(result.Status))
                {
                    ErrorManager.Instance.NotifyError(new BasicError(ErrorDuringDownloadCode, errorText));
                }
                OnLoadingFlowInterrupted();
            }
        }
        #endregion

        #region API
        public void SetEmail(string email)
        {
            _email.Value = email;
            EmailErrorChecker();
        }

        private void EmailErrorChecker()
        {
            string error = "";
            // An empty field never gets an error message; only a non-empty invalid address does.
            if (!IsEmailValid(_email.Value) && _email.Value.Length > 0)
            {
                error = _emailNotValidError.Text;
            }

            _emailError.Value = error;
        }

        private bool IsEmailValid(string email) => email.IsEmailAddress();

        public void SetPassword(string password)
        {
            _password.Value = password;
            PasswordErrorChecker();
        }

        private void PasswordErrorChecker()
        {
            string error = "";
            // Same rule as the email: only a non-empty password shorter than six characters shows
            // the error, with #VALUE filled in as 6.
            if (!IsPasswordValid(_password.Value) && _password.Value.Length > 0)
            {
                error = _passwordNotValidErrorText.Replace("#VALUE", 6.ToString());
            }

            _passwordError.Value = error;
        }

        /// <summary>
        /// The login check looks only at length: "abcdef" passes and "abcde" fails.
        /// </summary>
        private bool IsPasswordValid(string password) => password.Length >= 6;
        #endregion
    }
}
