/*
 * Keeps the PlayFab custom id, email and password in memory and persists them as JSON through the
 * JsonBasedSaveData base, whose Save calls ToSerializableData. Values going to or coming from the
 * JSON fields pass through EncryptIfNeeded or DecryptIfNeeded, which only transform when the
 * value, key and IV are all non-empty. Each change to the custom id is also pushed to
 * PlayFabManager, and the email and password setters notify OnEmailOrPasswordChanged subscribers.
 * The Read and Write methods work on a given save directory and leave the in-memory fields
 * untouched.
 */
using System;
using UniRx;
using PlayFab.ClientModels;
using SaveSystem;
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    /// <summary>
    /// Holds the data for PlayFab credentials
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Credentials")]
    public sealed class PlayFabCredentialSaveDataHolder : JsonBasedSaveData<SerializablePlayFabCredentialData>
    {
        public string Email { get; private set; }
        public IObservable<Unit> OnEmailOrPasswordChanged => _onEmailOrPasswordChanged;
        /// <summary>
        /// Base64 key handed to the Encrypt and Decrypt extensions together with _ivBase64; if
        /// either is empty, email and password are stored as plain text.
        /// </summary>
        [Header("Encryption (Optional, can be left empty)")] [SerializeField] [Tooltip("Must be 16, 24, or 32 bytes")]
        private string _encryptionKeyBase64;

        [SerializeField] [Tooltip("Must be 16 bytes")]
        private string _ivBase64;
        
        [SerializeField] private bool _dontSaveRealPassword;
        
        
        private string _customId;
        private string _password;
        private readonly Subject<Unit> _onEmailOrPasswordChanged = new Subject<Unit>();

        /// <summary>
        /// Takes only the first account info result and stores its email with saving on; a null
        /// result changes nothing.
        /// </summary>
        public void RefreshEmailFromCloudData()
        {
            PlayFabManager.Instance
                .GetAccountInfo()
                .Take(1)
                .Subscribe(OnGetAccountInfoRequest);
        }

        private void OnGetAccountInfoRequest(GetAccountInfoResult result)
        {
            if (result == null)
            {
                return;
            }

            var email = result.AccountInfo.PrivateInfo.Email;
            SetEmail(email, true);
        }

        public bool IsEmailLinked()
        {
            // Both the email and the stored password must be non-empty; clearing either one makes
            // the account count as unlinked.
            return !Email.IsNullOrEmpty() && !_password.IsNullOrEmpty();
        }

        #region Load / clear

        public override void Load(SerializablePlayFabCredentialData data)
        {
            // A null payload keeps whatever state is already in memory.
            if (data == null)
            {
                return;
            }

            // Goes through SetCustomId so PlayFabManager receives the loaded id too.
            SetCustomId(data.C);
            Email = DecryptIfNeeded(data.E);
            _password = DecryptIfNeeded(data.P);
        }

        public override void LoadDefaultData()
        {
            // Saving right away keeps the generated id in the JSON, so the next Load restores the
            // same id instead of generating another.
            SetCustomId(Utils.GenerateUniqueId());
            Save();
        }

        public void ResetEmailAndPassword()
        {
            SetEmailAndPassword("", "");
        }

        #endregion

        #region Setter

        private void SetCustomId(string customId)
        {
            _customId = customId;
            PlayFabManager.Instance.SetCustomId(_customId);
        }

        public void SetEmailAndPassword(string email, string password)
        {
            // The email is not saved on its own: SetPassword saves with its default flag, and that
            // one Save writes both fields.
            SetEmail(email, false);
            SetPassword(password);
        }

        public void SetEmail(string email, bool save = true)
        {
            // An unchanged email neither saves nor raises OnEmailOrPasswordChanged.
            if (email == Email)
            {
                return;
            }

            Email = email;
            if (save)
            {
                Save();
            }
            _onEmailOrPasswordChanged.OnNext(Unit.Default);
        }

        public void SetPassword(string password, bool save = true)
        {
            // Only the emptiness of the stored password is read in this class (IsEmailLinked,
            // ReadIsAccountLinked), so keeping a fixed string instead of a non-empty password
            // still marks the account linked, while an empty password stays empty.
            if (_dontSaveRealPassword && !string.IsNullOrEmpty(password))
            {
                password = "justADummyPassword!"; //to store the fact that the player linked its account

            }
            _password = password;
            if (save)
            {
                Save();
            }
            // Raised on every call, even when the password did not change.
            _onEmailOrPasswordChanged.OnNext(Unit.Default);
        }

        #endregion

        public void DeleteEmail()
        {
            Email = "";
            Save();
            _onEmailOrPasswordChanged.OnNext(Unit.Default);
        }

        #region Json

        protected override SerializablePlayFabCredentialData ToSerializableData()
        {
            // The custom id is always written as plain text; only email and password go through
            // encryption.
            return new SerializablePlayFabCredentialData {C = _customId, E = EncryptIfNeeded(Email), P = EncryptIfNeeded(_password)};
        }

        private string EncryptIfNeeded(string str)
        {
            if (CannotEncryptOrDecrypt(str))
            {
                return str;
            }
            else
            {
                return str.Encrypt(_encryptionKeyBase64, _ivBase64);
            }
        }

        private string DecryptIfNeeded(string str)
        {
            if (CannotEncryptOrDecrypt(str))
            {
                return str;
            }
            else
            {
                return str.Decrypt(_encryptionKeyBase64, _ivBase64);
            }
        }

        private bool CannotEncryptOrDecrypt(string str)
        {
            return string.IsNullOrEmpty(str) || string.IsNullOrEmpty(_encryptionKeyBase64) ||
                   string.IsNullOrEmpty(_ivBase64);
        }

        public bool ReadIsAccountLinked(string saveDirectory)
        {
            // Tests the stored E and P fields as they are, without decrypting them.
            SerializablePlayFabCredentialData savedData = ReadData(saveDirectory);
            if(savedData == null) return false;
            return !String.IsNullOrEmpty(savedData.E) && !String.IsNullOrEmpty(savedData.P);
        }
        
        public string ReadEmail(string saveDirectory)
        {
            SerializablePlayFabCredentialData savedData = ReadData(saveDirectory);
            if(savedData == null) return null;
            return DecryptIfNeeded(savedData.E);
        }
        
        public string ReadCustomId(string saveDirectory)
        {
            SerializablePlayFabCredentialData savedData = ReadData(saveDirectory);
            if(savedData == null) return null;
            return savedData.C;
        }
        
        public void WriteFromAccountInfo(string saveDirectory, UserAccountInfo accountInfo)
        {

            // A fixed password is written so ReadIsAccountLinked on the same directory reports
            // linked whenever the account info carries an email.
            var savedData = new SerializablePlayFabCredentialData()
            {
                C = accountInfo.CustomIdInfo.CustomId, E = EncryptIfNeeded(accountInfo.PrivateInfo.Email),
                P = EncryptIfNeeded("justARandomPassword!")
            };
            WriteData(saveDirectory, savedData);
        }

        
        #endregion

        protected override void ClearContent()
        {
            Email = null;
            _password = null;
            // Also passes null to PlayFabManager through SetCustomId.
            SetCustomId(null);
        }
        
        
    }
}
