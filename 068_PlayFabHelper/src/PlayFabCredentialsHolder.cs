/*
 * Keeps the PlayFab login identity as a JSON save asset: a custom id plus an optional email and
 * password. Email and password are encrypted on save and decrypted on load, but only when both the
 * key and the IV are configured. Setting the custom id, at load, default creation or clear, also
 * passes it to PlayFabManager. PlayFabManager logs out whenever that id changes or is empty. Each
 * email or password change fires OnEmailOrPasswordChanged so listeners can react. Debug methods
 * read and write a save directly through ReadData/WriteData without touching the in-memory state.
 */
using System;
using PlayFab.ClientModels;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Credentials")]
    public sealed class PlayFabCredentialSaveDataHolder : JsonBasedSaveData<SerializablePlayFabCredentialData>
    {
        [Header("Encryption (Optional, can be left empty)")]
        [SerializeField]
        [Tooltip("Must be 16, 24, or 32 bytes")]
        private string _encryptionKeyBase64;

        [SerializeField]
        [Tooltip("Must be 16 bytes")]
        private string _ivBase64;

        [SerializeField]
        private bool _dontSaveRealPassword; //Used for tests

        private string _customId;
        private string _password;

        public string Email { get; private set; }

        private readonly Subject<Unit> _onEmailOrPasswordChanged = new Subject<Unit>();
        public IObservable<Unit> OnEmailOrPasswordChanged => _onEmailOrPasswordChanged;

        public void RefreshEmailFromCloudData()
        {
            // GetAccountInfo logs in with the custom id first if needed; Take(1) ends the
            // subscription after the first result.
            PlayFabManager.Instance.GetAccountInfo().Take(1).Subscribe(OnGetAccountInfoRequest); //Will Auto login with custom Id
        }

        private void OnGetAccountInfoRequest(GetAccountInfoResult result)
        {
            // A null result is what PlayFabManager returns while PlayFab is disabled.
            if (result == null)
            {
                return;
            }
            var email = result.AccountInfo.PrivateInfo.Email;
            // Saves and notifies only if the cloud email differs from the current one.
            SetEmail(email, true);
        }

        public bool IsEmailLinked()
        {
            // Linked means both email and password are non-empty; an email alone does not count.
            return !Email.IsNullOrEmpty() && !_password.IsNullOrEmpty();
        }

        public override void Load(SerializablePlayFabCredentialData data)
        {
            if (data == null)
            {
                return;
            }
            // Goes through SetCustomId so PlayFabManager gets the loaded id, and logs out if it
            // differs from the previous one.
            SetCustomId(data.C);
            Email = DecryptIfNeeded(data.E);
            _password = DecryptIfNeeded(data.P);
        }

        

        public override void LoadDefaultData()
        {
            // A new save gets a freshly generated id, which is saved at once so later sessions
            // reuse it.
            SetCustomId(Utils.GenerateUniqueId(false));
            Save();
        }

        public void ResetEmailAndPassword()
        {
            SetEmailAndPassword("", "");
        }

        private void SetCustomId(string customId)
        {
            _customId = customId;
            PlayFabManager.Instance.SetCustomId(_customId);
        }

        public void SetEmailAndPassword(string email, string password)
        {
            // Saving is skipped here because SetPassword saves right after, so one write stores
            // both values.
            SetEmail(email, false);
            SetPassword(password);
        }

        public void SetEmail(string email, bool save = true)
        {
            // Unchanged emails return early without saving or notifying; SetPassword has no such
            // check and always notifies.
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
            if (_dontSaveRealPassword && !string.IsNullOrEmpty(password))
            {
                password = "justADummyPassword!";
            }
            _password = password;
            if (save)
            {
                Save();
            }
            _onEmailOrPasswordChanged.OnNext(Unit.Default);
        }

        
        public void DeleteEmail()
        {
            Email = "";
            Save();
            _onEmailOrPasswordChanged.OnNext(Unit.Default);
        }

        protected override SerializablePlayFabCredentialData ToSerializableData()
        {
            // Only email and password pass through encryption; the custom id is stored as is.
            return new SerializablePlayFabCredentialData { C = _customId, E = EncryptIfNeeded(Email), P = EncryptIfNeeded(_password) };
        }

        private string EncryptIfNeeded(string str)
        {
            return CannotEncryptOrDecrypt(str) ? str : EncryptionUtility.Encrypt(str, _encryptionKeyBase64, _ivBase64);
        }

        private string DecryptIfNeeded(string str)
        {
            return CannotEncryptOrDecrypt(str) ? str : EncryptionUtility.Decrypt(str, _encryptionKeyBase64, _ivBase64);
        }

        private bool CannotEncryptOrDecrypt(string str)
        {
            // Empty strings are passed through unchanged, so an empty field stays empty in the
            // file.
            return string.IsNullOrEmpty(str) || string.IsNullOrEmpty(_encryptionKeyBase64) || string.IsNullOrEmpty(_ivBase64);
        }

        //Debug Methods

        public bool ReadIsAccountLinked(string saveDirectory)
        {
            var data = ReadData(saveDirectory);
            // Checks the stored fields without decrypting, as they are non-empty whenever the
            // saved values were.
            return data != null && !string.IsNullOrEmpty(data.E) && !string.IsNullOrEmpty(data.P);
        }

        public string ReadEmail(string saveDirectory)
        {
            var data = ReadData(saveDirectory);
            if (data == null)
            {
                return null;
            }
            return DecryptIfNeeded(data.E);
        }

        public string ReadCustomId(string saveDirectory)
        {
            var data = ReadData(saveDirectory);
            return data == null ? null : data.C;
        }

        public void WriteFromAccountInfo(string saveDirectory, UserAccountInfo accountInfo)
        {
            // A placeholder password is written so the account reads as linked, since
            // ReadIsAccountLinked requires a non-empty password.
            var data = new SerializablePlayFabCredentialData { C = accountInfo.CustomIdInfo.CustomId, E = EncryptIfNeeded(accountInfo.PrivateInfo.Email), P = EncryptIfNeeded("justARandomPassword!") };
            WriteData(saveDirectory, data);
        }

        protected override void ClearContent()
        {
            Email = null;
            _password = null;

            // Clearing the id makes PlayFabManager log out, because it is empty.
            SetCustomId(null);
        }
    }

    /// <summary>
    /// Short field names keep the JSON compact.
    /// </summary>
    [Serializable]
    public class SerializablePlayFabCredentialData
    {
        public string C; //CustomId
        public string E; //Email
        public string P; //Password
    }
}
