/*
 * Opens the conflict screen when the cloud save data reports a sync conflict and closes it when
 * the conflict is resolved; both subscriptions end with this object.
 */
using System;
using UIFlow;
using UniRx;
using UnityEngine;

namespace SaveSystem.Views
{
    internal sealed class CloudSyncConflictPopupOpener : MonoBehaviour
    {
        [SerializeField] private UIScreen _conflictScreen;
        [SerializeField] private BaseCloudSaveData _cloudSavedData;

        private void Start()
        {
            _cloudSavedData.OnConflictSpotted.Subscribe(_ => _conflictScreen.Open()).AddTo(gameObject);
            _cloudSavedData.OnConflictResolved.Subscribe(_ => _conflictScreen.Close()).AddTo(gameObject);
        }
    }
}
