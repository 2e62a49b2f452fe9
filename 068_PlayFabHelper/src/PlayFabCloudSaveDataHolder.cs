/*
 * Cloud-save backend that carries out the base class's download, upload and metadata steps through
 * PlayFabManager. Before downloading or reading metadata, it loads the credential data for the
 * given save directory, so the account-link check uses that folder. Each request is limited by a
 * timeout: _timeoutSec for transfers and the usually shorter _checkFileTimeoutSec for metadata.
 * Online features are allowed only while the PlayFab option is enabled.
 */
using System;
using PlayFab.DataModels;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Cloud Save Data")]
    public class PlayFabCloudSaveDataHolder : BaseCloudSaveData
    {
        #region Serializable Fields

        [SerializeField]
        private float _timeoutSec = 20;

        [SerializeField]
        private float _checkFileTimeoutSec = 5;

        [SerializeField]
        private PlayFabCredentialSaveDataHolder _credentialSaveData;

        #endregion

        #region Properties

        protected override bool AreOnlineFeatureAllowedByPlayer => PlayFabOptions.Instance.PlayFabIsEnabled.Value;
        protected override bool IsCheckingCloudMetadataIncreaseProfileVersion => true;

        #endregion

        #region Methods

        protected override bool IsAccountLinkedByPlayer(string saveFolder) => _credentialSaveData.ReadIsAccountLinked(saveFolder);

        protected override IObservable<byte[]> DownloadFromCloudProcess(string saveDirectory, string url)
        {
            _credentialSaveData.Load(saveDirectory);
            // An unlinked account gives a single null value instead of an error, and nothing is
            // downloaded.
            if (!IsAccountLinkedByPlayer(saveDirectory))
                return Observable.Return<byte[]>(null);

            // If the download emits nothing within _timeoutSec, Timeout ends the stream with a
            // TimeoutException.
            return PlayFabManager.Instance.DownloadFile(url)
                                 .Timeout(TimeSpan.FromSeconds(_timeoutSec));
        }

        protected override IObservable<CloudSaveUploadResult> UploadToTheCloudProcess(string cloudFileName, byte[] fileContent, int profileVersion)
        {
            // Take(1) keeps only the first reply. A null reply becomes a Failed result that
            // carries no profile version.
            return PlayFabManager.Instance.UploadFile(cloudFileName, fileContent, profileVersion)
                                 .Take(1)
                                 .Select(result => result != null
                                                       ? new CloudSaveUploadResult(CloudSaveUploadStatus.Success, result.ProfileVersion)
                                                       : new CloudSaveUploadResult(CloudSaveUploadStatus.Failed))
                                 .Timeout(TimeSpan.FromSeconds(_timeoutSec));
        }

        protected override IObservable<CloudFileMetadata> GetCloudFileMetadata(string cloudFileName, string saveDirectory)
        {
            _credentialSaveData.Load(saveDirectory);
            return PlayFabManager.Instance.GetCloudFilesMetadata()
                                 .Take(1)
                                 .Select(result =>
                                         {
                                             // A null reply, missing metadata or a missing file
                                             // name all produce null rather than an error.
                                             if (result != null && result.Metadata != null && result.Metadata.TryGetValue(cloudFileName, out GetFileMetadata data))
                                             {
                                                 // The server's LastModified value is converted to
                                                 // local time before it is passed to the base class.
                                                 DateTime date = data.LastModified.ToLocalTimeZone();
                                                 return new CloudFileMetadata(data.FileName, result.ProfileVersion, date, data.Size, data.DownloadUrl);
                                             }

                                             return null;
                                         })
                                 .Timeout(TimeSpan.FromSeconds(_checkFileTimeoutSec));
        }
        
        #endregion
    }
}
