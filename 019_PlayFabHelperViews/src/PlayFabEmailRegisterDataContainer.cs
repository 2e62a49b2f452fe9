/*
 * Drives a form that adds an email and password to the current PlayFab account. The setters store
 * the values and refresh the field errors, and IsProcessAvailable combines the values with the
 * busy flag. Process sends the request. On success the submitted credentials are saved into the
 * credential data holder, SuccessEvent fires and the register popup closes. Known PlayFab errors
 * become field messages, InvalidParams is retried once, and other failures are reported through
 * ErrorManager.
 */
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using PlayFab;
using ErrorSystem;
using PlayFab.ClientModels;
using UIFlow;

namespace PlayFabHelper.Views
{
    public class PlayFabEmailRegisterDataContainer : MonoBehaviour, IEmailInputHandler, IPasswordInputHandler, IProcessor
    {
        /// <summary>
        /// Error code carried by the generic BasicError that is raised for unmapped registration
        /// failures.
        /// </summary>
        private const int ErrorCode = 300;
        [SerializeField] private bool _resetOnEnable = default;
        [SerializeField] private PlayFabCredentialSaveDataHolder _credentialSaveData = default;
        [SerializeField] private UIScreen _registerPopup = default;
        
        [Header("Email")]
        [SerializeField] private ErrorData _emailAlreadyUsedError = default;
        [SerializeField] private ErrorData _emailNotValidError = default;

        [Header("Password")]
        [SerializeField] private GameText _passwordNotValidErrorText = default;
        
        [Header("Errors")]
        [SerializeField] private ErrorData _onlineFeatureNotActivatedError = default;
        [SerializeField] private ErrorData _unknownError = default;
        [SerializeField] private GameText _errorText = default;

        private readonly ReactiveProperty<string> _email = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<string> _emailError = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<string> _password = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<string> _passwordError = new ReactiveProperty<string>("");
        private readonly ReactiveProperty<bool> _isRegistering = new ReactiveProperty<bool>();
        private readonly Subject<Unit> _successEvent = new Subject<Unit>();
        private readonly SerialDisposable _requestDisposable = new SerialDisposable();
        
        public IReadOnlyReactiveProperty<string> EmailProperty => _email;
        public IReadOnlyReactiveProperty<string> EmailError => _emailError;
        public IReadOnlyReactiveProperty<string> PasswordProperty => _password;
        public IReadOnlyReactiveProperty<string> PasswordError => _passwordError;
        public System.IObservable<Unit> SuccessEvent => _successEvent;

        public IReadOnlyReactiveProperty<bool> IsProcessAvailable
        { 
            get
            {
                return Observable.CombineLatest(_email, _password, _isRegistering, (e, p, r) => IsEmailValid(e) && IsPasswordValid(p) && !r)
                                 .ToReadOnlyReactiveProperty();
            }
        }

        public string Email => _email.Value;
        public string Password => _password.Value;

        private void Awake()
        {  
            _requestDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // With _resetOnEnable set, the setters clear both fields, and their error texts become
            // empty because the values are now zero-length.
            if (_resetOnEnable)
            {
                SetEmail("");
                SetPassword("");
            }

            // The busy flag is cleared on every enable, so a request still pending when the object
            // was disabled does not leave IsProcessAvailable false.
            _isRegistering.Value = false;
        }

        public void Process()
        {
            Register();
        }

        public void Register(int attempt = 0)
        {
            _isRegistering.Value = true;

            // The values are captured before the request, so OnRegisterSucceded saves exactly what
            // was sent even if the fields change while the request is pending.
            string email = _email.Value;
            string password = _password.Value;

            // Assigning to the SerialDisposable disposes any earlier request, and DoOnCancel then
            // clears the busy flag for it.
            _requestDisposable.Disposable = PlayFabManager.Instance.AddEmailAndPassword(email, password)
                                                                   .DoOnCancel(() => _isRegistering.Value = false)
                                                                   .Subscribe((result) => OnRegisterSucceded(result, email, password), (error) => OnRegisterError(error, attempt));
        }

        private void OnRegisterSucceded(AddUsernamePasswordResult result, string email, string password)
        {
            if (result == null)
            {
                _isRegistering.Value = false;

                // A null result is treated as failure: the online-feature error is shown when
                // PlayFab is disabled, and the unknown error otherwise.
                var error = !PlayFabManager.Instance.IsEnabled ? _onlineFeatureNotActivatedError : _unknownError;
                ErrorManager.Instance.NotifyError(error);
                return;
            }
            _isRegistering.Value = false;
            // The credentials are stored before SuccessEvent fires and the popup closes, so
            // SuccessEvent subscribers can already read them from the holder.
            _credentialSaveData.SetEmailAndPassword(email, password);
            _successEvent.OnNext(Unit.Default);
            _registerPopup.Close();
        }

        private void OnRegisterError(System.Exception exception, int attempt)
        {
            _isRegistering.Value = false;

            if (exception is PlayFabCustomError errorResult)
            {
                var error = errorResult.PlayFabError;

                switch (error.Error)
                {
                    // InvalidUsername has no field message, so it falls through to the generic
                    // report.
                    case PlayFabErrorCode.InvalidUsername:
                        break;
                    case PlayFabErrorCode.EmailAddressNotAvailable:
                        _emailError.Value = _emailAlreadyUsedError.Text;
                        return;
                    case PlayFabErrorCode.InvalidEmailAddress:
                        _emailError.Value = _emailNotValidError.Text;
                        return;
                    case PlayFabErrorCode.InvalidPassword:
                        // Shows the raw text, without the #VALUE substitution that
                        // PasswordErrorChecker performs.
                        _passwordError.Value = (string)_passwordNotValidErrorText;
                        return;
                    case PlayFabErrorCode.InvalidParams:
                        // One automatic retry: the first InvalidParams calls Register(1), and a
                        // second one is reported generically.
                        if (attempt == 0)
                        {
                            attempt++;
                            Register(attempt);
                            return;
                        }
                        break;
                }
            }
            
            // #ERROR is replaced with the exception's message.
            var errorData = new BasicError(ErrorCode, _errorText.Replace("#ERROR", exception.Message));
            ErrorManager.Instance.NotifyError(errorData);
        }

        public void SetEmail(string email)
        {
            _email.Value = email;
            EmailErrorChecker();
        }

        private void EmailErrorChecker()
        {
            string error = "";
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
            if (!IsPasswordValid(_password.Value) && _password.Value.Length > 0)
            {
                error = _passwordNotValidErrorText.Replace("#VALUE", 6.ToString());
            }

            _passwordError.Value = error;
        }

        /// <summary>
        /// Registration is stricter than login: "abcdef" has six characters but fails without a
        /// special character, and "ab!" fails on length.
        /// </summary>
        private bool IsPasswordValid(string password) => password.Length >= 6 && password.ContainsAtLeastOneSpecialCharacter();
    }
}
