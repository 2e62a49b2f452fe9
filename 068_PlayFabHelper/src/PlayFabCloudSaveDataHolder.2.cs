/*
 * Connects the generic cloud-save base class to PlayFab file storage. Downloads and metadata
 * checks first load the credentials for the given save folder. A download is skipped, emitting
 * null, when the account there is not linked. Uploads map the backend reply to a success or
 * failure result. Every network call is capped by a UniRx Timeout, which fails the stream when
 * time runs out.
 */
using System;
using PlayFab.DataModels;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
	[CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Cloud Save Data")]
	public class PlayFabCloudSaveDataHolder : BaseCloudSaveData
	{
		[SerializeField] private float _timeoutSec = 20f;
		/// <summary>
		/// The metadata check uses this shorter timeout; downloads and uploads use _timeoutSec.
		/// </summary>
		[SerializeField] private float _checkFileTimeoutSec = 5f;
		[SerializeField] private PlayFabCredentialSaveDataHolder _credentialSaveData;

		protected override bool AreOnlineFeatureAllowedByPlayer => PlayFabOptions.Instance.PlayFabIsEnabled.Value;

		protected override bool IsCheckingCloudMetadataIncreaseProfileVersion => true;

		protected override bool IsAccountLinkedByPlayer(string saveFolder) => _credentialSaveData.ReadIsAccountLinked(saveFolder);

		protected override int GetProfileVersionIncrement() => 2;

		protected override IObservable<byte[]> DownloadFromCloudProcess(string saveDirectory, string url)
		{
			// Credentials are loaded before the link check, because IsAccountLinkedByPlayer reads
			// them for this folder.
			_credentialSaveData.Load(saveDirectory);

			if (!IsAccountLinkedByPlayer(saveDirectory))
			{
				// A null payload with no network call is what an unlinked account gets.
				return Observable.Return((byte[])null);
			}

			var downloadBytes = PlayFabManager.Instance.DownloadFile(url);

			return downloadBytes.Timeout(TimeSpan.FromSeconds(_timeoutSec));
		}

		protected override IObservable<CloudSaveUploadResult> UploadToTheCloudProcess(string fileToUploadPath, int profileVersion)
		{
			var uploadResult = PlayFabManager.Instance
			.UploadFile(fileToUploadPath, profileVersion)
			.Take(1)
			.Select(result => result is not null
					? new CloudSaveUploadResult(CloudSaveUploadStatus.Success, result.ProfileVersion)
					: new CloudSaveUploadResult(CloudSaveUploadStatus.Failed));

			return uploadResult.Timeout(TimeSpan.FromSeconds(_timeoutSec));
		}

		protected override IObservable<CloudFileMetadata> GetCloudFileMetadata(string cloudFileName, string saveDirectory)
		{
			_credentialSaveData.Load(saveDirectory);

			var result = PlayFabManager.Instance.GetCloudFilesMetadata().Take(1).Select(result =>
			{
				// Returns null when the reply, its metadata map or the named file is missing. The
				// file's modification time is converted to the local time zone before it is
				// returned.
				if (result is not null
					&& result.Metadata is not null
					&& result.Metadata.TryGetValue(cloudFileName, out var fileMetadata))
				{
					var cloudDateTime = fileMetadata.LastModified.ToLocalTimeZone();
					return new CloudFileMetadata(fileMetadata.FileName, result.ProfileVersion, cloudDateTime, fileMetadata.Size, fileMetadata.DownloadUrl);
				}

				return null;
			});

			return result.Timeout(TimeSpan.FromSeconds(_checkFileTimeoutSec));
		}
	}
}
