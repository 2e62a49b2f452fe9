/*
 * Pushes the player's name to PlayFab as the display name. The name is sent when the display-name
 * save data loads, if it is dirty or the refresh delay has passed, and whenever the character name
 * changes. Names are profanity-filtered before sending, while the saved copy keeps the unfiltered
 * text. A successful send clears the dirty flag and records today as the refresh day. A null
 * result or an error leaves the flag set, so the name is retried on the next load.
 */
using PlayFab.ClientModels;
using Profanity;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    public class PlayFabPlayerNameUpdater : MonoBehaviour
    {
        [SerializeField]
        private PlayFabDisplayNameSaveDataHolder _displayNameSavedData;

        [SerializeField]
        private CharacterNameSavedDataHolder _characterNameSavedData;

        [SerializeField]
        private ProfanityFilterSources _profanitySources;

        [SerializeField]
        private int _delayDayRefresh = 30;

        [SerializeField]
        private bool _disableInUnityEditor = true;

        private const string LastUpdateTimePrefKey = "LastNameUpdateTime";

        private void Start()
        {
            _displayNameSavedData.OnDataLoaded.Subscribe(_ => OnDisplayNameDataLoaded()).AddTo(gameObject);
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
            // Stored and marked dirty before sending, so a failed send is retried later.
            _displayNameSavedData.SetDisplayName(playerName);
            RequestUpdatePlayerName(playerName);
        }

        private void RequestUpdatePlayerName(string playerName)
        {
            var profanityFilter = new ProfanityFilter(_profanitySources);
            string filteredName = profanityFilter.Filter(playerName);
            // Take(1) limits handling to the first response; the subscription is tied to the
            // GameObject.
            PlayFabManager.Instance.SetDisplayName(filteredName).Take(1).Subscribe(MarkPlayerNameUpdateAsDone, OnPlayerNameUpdateFailed).AddTo(gameObject);
        }

        private void MarkPlayerNameUpdateAsDone(UpdateUserTitleDisplayNameResult result)
        {
            // Null means PlayFab is disabled, so nothing was sent and the name stays dirty.
            if (result == null)
            {
                return;
            }
            _displayNameSavedData.MarkAsDirty(false);
            _displayNameSavedData.SetRefreshTime();
        }

        private bool NeedToUpdatePlayerName()
        {
            // An empty name is never sent, even if dirty or due for refresh.
            return (_displayNameSavedData.IsDirty || _displayNameSavedData.CanBeRefreshed(_delayDayRefresh)) && !_displayNameSavedData.DisplayName.IsNullOrEmpty();
        }

        private void OnPlayerNameUpdateFailed(System.Exception exception)
        {
        }
    }
}
