/*
 * Pushes the saved display name to PlayFab after profanity filtering, either when the name data
 * finishes loading and is dirty or due for refresh, or whenever the character name changes. A
 * successful call clears the dirty flag and records the refresh day, while a failure leaves the
 * flag set.
 */
using Profanity;
using PlayFab.ClientModels;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PlayFabHelper
{

    /// <summary>
    /// This class / MonoBehaviour is responsible for updating the player name on PlayFab, using the saved data.
    /// It will sync the player name if the saved data is marked as dirty or if the refresh time has been reached.
    /// Filters the name if needed.
    /// </summary>
    public class PlayFabPlayerNameUpdater : MonoBehaviour
    {

        [SerializeField] private int _delayDayRefresh = 30;
        [SerializeField] private PlayFabDisplayNameSaveDataHolder _displayNameSavedData;
        [SerializeField] private CharacterNameSavedDataHolder _characterNameSavedData;
        [SerializeField] private bool _disableInUnityEditor = true;
        [SerializeField] private ProfanityFilterSources _profanitySources;

        private const string LastUpdateTimePrefKey = "LastNameUpdateTime";

        void Start()
        {
            _displayNameSavedData.OnDataLoaded.Subscribe(_ => { OnDisplayNameDataLoaded(); }).AddTo(gameObject);
            _characterNameSavedData.OnNameChanged.Subscribe(OnCharacterNameChanged).AddTo(gameObject);
        }

        private void OnDisplayNameDataLoaded()
        {
            if (NeedToUpdatePlayerName())
            {
                RequestUpdatePlayerName(_displayNameSavedData.DisplayName);
            }
        }

        private void OnCharacterNameChanged(string playerName)
        {
            // Saving the new name as dirty first means it survives a failed or interrupted request
            // and is resent on a later load.
            _displayNameSavedData.SetDisplayName(playerName);
            RequestUpdatePlayerName(playerName);
        }

        private void RequestUpdatePlayerName(string playerName)
        {
            // Only the filtered name is sent; the saved display name keeps the unfiltered text.
            var filteredPlayerName = new ProfanityFilter(_profanitySources).Filter(playerName);
            PlayFabManager.Instance.SetDisplayName(filteredPlayerName)
                .Take(1)
                .Subscribe(MarkPlayerNameUpdateAsDone, OnPlayerNameUpdateFailed)
                .AddTo(gameObject);
        }

        private void MarkPlayerNameUpdateAsDone(UpdateUserTitleDisplayNameResult result)
        {
            if (result == null)
            {
                return;
            }

            // Both calls save, so one success writes the data twice.
            _displayNameSavedData.MarkAsDirty(false, true);
            _displayNameSavedData.SetRefreshTime();
        }

        private bool NeedToUpdatePlayerName()
        {
            // An empty name is never sent, even when dirty or due; with a 30-day delay, a name
            // last refreshed on day 100 is resent from day 131.
            return (_displayNameSavedData.IsDirty || _displayNameSavedData.CanBeRefreshed(_delayDayRefresh)) &&
                   !_displayNameSavedData.DisplayName.IsNullOrEmpty();
        }

        /// <summary>
        /// Errors are ignored here; the dirty flag stays set for the next attempt.
        /// </summary>
        private void OnPlayerNameUpdateFailed(System.Exception exception)
        {
        }

        
    }
}
