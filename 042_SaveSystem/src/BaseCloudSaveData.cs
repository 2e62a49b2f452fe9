/*
 * Synchronises a save slot with cloud storage through abstract transport methods that subclasses
 * implement, and keeps its own record of the last transfer through the JSON save-data base class.
 * Uploads and downloads both start by fetching cloud metadata and comparing its profile version
 * with the stored one. The outcome is to transfer data, report nothing new, or raise a conflict. A
 * conflict is kept in CurrentConflict and published on OnConflictSpotted, which also ends any
 * upload or download chain then subscribed. A later successful transfer or IgnoreConflict clears
 * it. Downloaded archives must contain a version file that is not too far ahead of the app before
 * they replace the slot, and BasicSaveData.PreventSaving stays on while a download runs.
 */
using System;
using System.IO;

using ErrorSystem;

using Tools;

using UniRx;

using UnityEngine;

using Utils = Tools.Utils;

using ZipTools;

namespace SaveSystem
{
	/// <summary>
	/// Snapshot of a conflict. CloudArchive is null when predownloading is disabled, or when the
	/// downloaded bytes were null or could not be unpacked.
	/// </summary>
	public record CloudConflictData(LocalSaveFileMetadata LocalFile, CloudFileMetadata CloudFile, CloudArchive CloudArchive);

	[Serializable]
	public class CloudSaveDataSerializable
	{
		public CloudSaveTransfertInfo U;
	}

	/// <summary>
	/// GenerateUploadInfo fills D with SystemInfo.deviceUniqueIdentifier, T with the upload time
	/// through ToSeconds, V with Application.version and P with the profile version that is
	/// compared against cloud metadata.
	/// </summary>
	[Serializable]
	public class CloudSaveTransfertInfo
	{
		public string D;
		public long T;
		public string V;
		public int P;
	}

	public abstract class BaseCloudSaveData : JsonBasedSaveData<CloudSaveDataSerializable>
	{
		private bool IsCloudSavedImplemented => Utils.IsCloudSaveImplemented();


		/// <summary>
		/// When true, a detected conflict first downloads and unpacks the cloud file so the
		/// conflict data carries its content. When false, the conflict is raised at once with no
		/// archive.
		/// </summary>
		[SerializeField] private bool _predownloadDataInCaseOfConflict = true;
		/// <summary>
		/// GetCloudFileName appends ".gz", so the default name becomes "save.gz".
		/// </summary>
		[SerializeField] private string _cloudFileName = "save";
		/// <summary>
		/// How far the cloud save's version number may exceed the app's before a download is
		/// refused. With 0, any newer save is refused.
		/// </summary>
		[SerializeField] private int _toleranceForVersionDelta;

		/// <summary>
		/// Needed by every download that reaches archive processing, both for the integrity check
		/// and for the version comparison. If it is not assigned, those calls throw.
		/// </summary>
		[SerializeField] private BaseVersioning _versioning;

		private readonly ReactiveProperty<bool> _isUploading = new();
		private readonly ReactiveProperty<bool> _isDownloading = new();
		private readonly Subject<Unit> _onConflictIgnored = new();
		private readonly Subject<CloudConflictData> _onConflictSpotted = new();
		private readonly Subject<(string saveVersion, string appVersion)> _onVersionCompatibilityIssue = new();
		private readonly Subject<Unit> _onConflictResolved = new();
		private readonly Subject<Unit> _onSaveDataUploaded = new();
		private readonly Subject<Exception> _onUploadError = new();
		private readonly Subject<Exception> _onDownloadError = new();

		public IReadOnlyReactiveProperty<bool> IsUploading => _isUploading;
		public IReadOnlyReactiveProperty<bool> IsDownloading => _isDownloading;
		public IObservable<CloudConflictData> OnConflictSpotted => _onConflictSpotted;
		public IObservable<(string saveVersion, string appVersion)> OnVersionCompatibilityIssue => _onVersionCompatibilityIssue;
		public IObservable<Unit> OnConflictResolved => _onConflictResolved;
		public IObservable<Unit> OnConflictIgnored => _onConflictIgnored;
		public IObservable<Unit> OnSaveDataUploaded => _onSaveDataUploaded;

		public CloudConflictData CurrentConflict { private set; get; }
		public bool IsInConflict => CurrentConflict != null;
		public IObservable<Exception> OnUploadErrorObservable => _onUploadError;
		public IObservable<Exception> OnDownloadErrorObservable => _onDownloadError;

		/// <summary>
		/// _uploadInfo is what gets serialized, and _lastUploadInfo seeds the next upload's profile
		/// version. Every assignment in this class sets both to the same instance, so the P++
		/// during a download changes both.
		/// </summary>
		CloudSaveTransfertInfo _lastUploadInfo;
		CloudSaveTransfertInfo _uploadInfo;
		/// <summary>
		/// Set by the metadata step of each download and read afterwards by
		/// ProcessCloudSaveFileContentObservable to stamp the imported archive. It is null when the
		/// cloud has no file.
		/// </summary>
		CloudFileMetadata _lastCloudFileData;

		/// <summary>
		/// The same three checks that UploadToTheCloud and DownloadFromTheCloud make before doing
		/// anything, here evaluated for the current save directory.
		/// </summary>
		public bool IsCloudSaveEnabledAndSetupByPlayer => IsCloudSavedImplemented && AreOnlineFeatureAllowedByPlayer && IsAccountLinkedByPlayer(GetCurrentSaveDirectory());

		// --------------------------------//
		// UPLOAD //
		// --------------------------------//
		public IObservable<CloudSaveUploadResult> UploadToTheCloud(bool force = false)
		{
			// Each failed precondition returns an immediate single result without touching the
			// uploading flag.
			if (!IsCloudSavedImplemented)
			{
				return Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.CloudSaveDisabled));
			}

			if (!AreOnlineFeatureAllowedByPlayer)
			{
				return Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.OnlineFeatureDisabled));
			}

			if (!IsAccountLinkedByPlayer(GetCurrentSaveDirectory()))
			{
				return  Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.AccountNotLinked));
			}

			// A forced upload during a conflict starts from the cloud's version. Otherwise it
			// starts from the last upload's version, or 0 when there is no upload record.
			int profileVersion = force && CurrentConflict != null ? CurrentConflict.CloudFile.ProfileVersion : _lastUploadInfo?.P ?? 0;

			_isUploading.Value = true;

			string saveDirectory = GetCurrentSaveDirectory();

			// Only the first metadata value is used. The chain also ends when _onConflictSpotted
			// fires, even for a conflict raised by a download.
			return GetCloudFileMetadata(GetCloudFileName(), GetCurrentSaveDirectory()).Take(1)
				   .ContinueWith(
					   cloudFileMetadata =>
					   {
						   // Example with last upload P=3: cloud P=4 passes
						   // IsCloudFileUnchangedSince (4 <= 3+1) and the upload is sent with 4.
						   // Cloud P=6 fails (6 > 4) and becomes a conflict unless forced. An
						   // equal cloud version uploads with 3 unchanged.
						   if (cloudFileMetadata != null && cloudFileMetadata.ProfileVersion != profileVersion)
						   {
							   if (force || IsCloudFileUnchangedSince(profileVersion, cloudFileMetadata.ProfileVersion))
							   {
								   profileVersion = cloudFileMetadata.ProfileVersion;
							   }
							   else
							   {
								   return ConflictSpottedDuringUploadObservable(saveDirectory, cloudFileMetadata);
							   }
						   }
						   else if (cloudFileMetadata == null) //no data in the cloud for this profile
						   {
							   // With no cloud file, the upload restarts at profile version 0.
							   profileVersion = 0;
						   }

						   // Packing happens only after the metadata check. A missing slot throws
						   // here and goes through OnUploadError.
						   byte[] fileToBeUploaded = PrepareFileToUpload();

						   return UploadToTheCloudProcess(GetCloudFileName(), fileToBeUploaded, profileVersion);
					   })
				   .DoOnCancel(OnUploadProcessCanceled)
				   .Do(OnUploadCloudDataCompleted)
				   .DoOnError(OnUploadError)
				   .TakeUntil(_onConflictSpotted);
		}

		/// <summary>
		/// Records the conflict, then ends this branch with an OperationCanceledException. Local
		/// metadata comes from the current save directory, while the download uses the passed
		/// directory.
		/// </summary>
		private IObservable<CloudSaveUploadResult> ConflictSpottedDuringUploadObservable(string saveDirectory, CloudFileMetadata cloudFileMetadata)
		{
			LocalSaveFileMetadata localSaveMetadata = GenerateLocalSaveFileMetadata(GetCurrentSaveDirectory());

			if (!_predownloadDataInCaseOfConflict)
			{
				NotifyConflictSpotted(localSaveMetadata, cloudFileMetadata, null);
				return Observable.Throw<CloudSaveUploadResult>(new OperationCanceledException("Conflict detected"));
			}

			return DownloadFromCloudProcess(saveDirectory, cloudFileMetadata.Url)
				.ContinueWith(
					result =>
					{
						// Null or unpackable bytes still raise the conflict, just without an
						// archive.
						CloudArchive cloudArchive = result != null ? UnpackCloudFile(result) : null;
						NotifyConflictSpotted(localSaveMetadata, cloudFileMetadata, cloudArchive);
						return Observable.Throw<CloudSaveUploadResult>(new OperationCanceledException("Conflict detected"));
					});
		}

		/// <summary>
		/// Transport hook supplied by subclasses. A null result means no archive in conflict
		/// handling and NothingNewToImport in download processing.
		/// </summary>
		protected abstract IObservable<byte[]> DownloadFromCloudProcess(string saveDirectory, string url);

		/// <summary>
		/// Only the flag is reset; no event is raised on cancel.
		/// </summary>
		private void OnUploadProcessCanceled()
		{
			_isUploading.Value = false;
		}

		private byte[] PrepareFileToUpload()
		{
			string slot = GetCurrentSaveDirectory();
			// Throws when storage has no content for the slot, so the upload errors instead of
			// sending an empty archive.
			CloudArchive cloudArchive = ReadSaveSlot(slot) ?? throw new DirectoryNotFoundException("Save directory not found: " + slot);

			return cloudArchive.Pack();
		}

		/// <summary>
		/// Reuses the completion handler with an UnknownError result so the uploading flag is
		/// cleared, then publishes the exception.
		/// </summary>
		private void OnUploadError(Exception exception)
		{
			OnUploadCloudDataCompleted(new CloudSaveUploadResult(CloudSaveUploadStatus.UnknownError));
			_onUploadError.OnNext(exception);
		}

		private void OnUploadCloudDataCompleted(CloudSaveUploadResult result)
		{
			// A successful upload stores the returned profile version with the current UTC time,
			// persists it through Save and clears any conflict. The uploading flag is reset in
			// every case.
			if (result.Success)
			{
				_uploadInfo = GenerateUploadInfo(result.ProfileVersion);
				_lastUploadInfo = _uploadInfo;
				Save();
				CurrentConflict = null;

				_onSaveDataUploaded.OnNext(Unit.Default);
				_onConflictResolved.OnNext(Unit.Default);
			}

			_isUploading.Value = false;
		}
		// --------------------------------//
		// DOWNLOAD //
		// --------------------------------//

		public IObservable<CloudSaveDownloadResult> DownloadFromTheCloud(string saveDirectory, bool force = false)
		{
			if (!IsCloudSavedImplemented)
			{
				return Observable.Return(new CloudSaveDownloadResult(CloudSaveDownloadStatus.CloudSaveDisabled));
			}

			if (!AreOnlineFeatureAllowedByPlayer)
			{
				return  Observable.Return(new CloudSaveDownloadResult(CloudSaveDownloadStatus.OnlineFeatureDisabled));
			}

			if (!IsAccountLinkedByPlayer(saveDirectory))
			{
				return Observable.Return(new CloudSaveDownloadResult(CloudSaveDownloadStatus.AccountNotLinked));
			}
			
			// These are undone by OnDownloadCompleted, OnDownloadProcessCanceled or
			// OnDownloadProcessError.
			_isDownloading.Value = true;
			BasicSaveData.PreventSaving(true);

			return GetCloudFileMetadata(GetCloudFileName(), saveDirectory).Take(1)
				   .ContinueWith(
					   cloudFileMetadata =>
					   {
						   // Kept for the processing step further down the chain.
						   _lastCloudFileData = cloudFileMetadata;

						   if (cloudFileMetadata == null)
						   {
							   return Observable.Return<byte[]>(null);
						   }

						   // The cloud is at exactly the version last recorded here, so there is
						   // nothing to import. Subclasses can opt to bump the local version: for
						   // example, P 5 becomes 6 and is saved.
						   if (cloudFileMetadata != null && _uploadInfo != null && cloudFileMetadata.ProfileVersion == _uploadInfo.P)
						   {
							   if (IsCheckingCloudMetadataIncreaseProfileVersion)
							   {
								   _uploadInfo.P++;
								   _lastUploadInfo = _uploadInfo;
								   Save();
							   }

							   return Observable.Return<byte[]>(null);
						   }

						   // The cloud is at most one version ahead, so its version and upload
						   // time are adopted without downloading. Example: local P=5 and cloud
						   // P=6 store P=6 and give NothingNewToImport. With no upload record,
						   // this step is skipped.
						   if (!force && _uploadInfo != null && IsCloudFileUnchangedSince(_uploadInfo.P, cloudFileMetadata.ProfileVersion))
						   {
							   _uploadInfo = GenerateUploadInfo(cloudFileMetadata.ProfileVersion, cloudFileMetadata.LastUploaded);
							   _lastUploadInfo = _uploadInfo;
							   Save();
							   return Observable.Return<byte[]>(null);
						   }

						   LocalSaveFileMetadata saveFileMetadata = GenerateLocalSaveFileMetadata(saveDirectory);

						   // A local slot edited after the cloud upload time is a conflict unless
						   // forced. Otherwise the cloud file is downloaded to replace the slot.
						   if (!force && saveFileMetadata.LastEdited > cloudFileMetadata.LastUploaded)
						   {
							   return ConflictSpottedDuringDownloadObservable(saveDirectory, saveFileMetadata, cloudFileMetadata);
						   }

						   return DownloadFromCloudProcess(saveDirectory, cloudFileMetadata.Url);
					   }).Take(1)
				   .ContinueWith(fileData => ProcessCloudSaveFileContentObservable(saveDirectory, fileData))
				   .DoOnCancel(OnDownloadProcessCanceled)
				   .Do(OnDownloadCompleted)
				   .DoOnError(OnDownloadProcessError)
				   .TakeUntil(_onConflictSpotted);
		}

		protected abstract IObservable<CloudSaveUploadResult> UploadToTheCloudProcess(string cloudFileName, byte[] fileContent, int profileVersion);
		protected abstract IObservable<CloudFileMetadata> GetCloudFileMetadata(string cloudFileName, string saveDirectory);

		private IObservable<byte[]> ConflictSpottedDuringDownloadObservable(
			string saveDirectory,
			LocalSaveFileMetadata localSaveFileMetadata,
			CloudFileMetadata cloudFileMetadata)
		{
			if (!_predownloadDataInCaseOfConflict)
			{
				NotifyConflictSpotted(localSaveFileMetadata, cloudFileMetadata, null);
				return Observable.Throw<byte[]>(new OperationCanceledException("Conflict detected"));
			}

			return DownloadFromCloudProcess(saveDirectory, cloudFileMetadata.Url)
				.ContinueWith(
					result =>
					{
						CloudArchive cloudArchive = result != null ? UnpackCloudFile(result) : null;
						NotifyConflictSpotted(localSaveFileMetadata, cloudFileMetadata, cloudArchive);
						return Observable.Throw<byte[]>(new OperationCanceledException("Conflict detected"));
					});
		}

		/// <summary>
		/// Uses the _lastCloudFileData captured by the metadata step of the same download.
		/// </summary>
		private IObservable<CloudSaveDownloadResult> ProcessCloudSaveFileContentObservable(string destinationFolder, byte[] fileBytes)
		{
			return Observable.Return(new CloudSaveDownloadResult(ProcessCloudSaveFileContent(destinationFolder, fileBytes, _lastCloudFileData)));
		}

		private CloudSaveDownloadStatus ProcessCloudSaveFileContent(string destinationFolder, byte[] fileBytes, CloudFileMetadata cloudFileMetadata)
		{
			if (fileBytes == null)
			{
				return CloudSaveDownloadStatus.NothingNewToImport;
			}

			// InvalidDataException from unpacking is not caught here, unlike in UnpackCloudFile.
			CloudArchive cloudArchive = CloudArchive.Unpack(fileBytes);

			// An archive without the version file is rejected before any version comparison.
			if (!CloudDataIntegrityCheck(cloudArchive))
			{
				return CloudSaveDownloadStatus.CloudDataMalformed;
			}

			int currentAppVersion = BaseVersioning.GetApplicationVersionNumber();
			int saveVersion = _versioning.GetVersionNumberFromArchive(cloudArchive, out bool versionFileFound);

			// Example: app 1.2.3 gives 123. With tolerance 0, a save at 1.2.4 (124) is refused;
			// with tolerance 1 it is accepted. A save with the same or a lower number passes.
			if (versionFileFound && saveVersion > currentAppVersion + _toleranceForVersionDelta)
			{
				string saveVersionString = _versioning.GetSaveVersionFromArchive(cloudArchive, out _);
				string appVersionString = BaseVersioning.GetApplicationVersion();

				_onVersionCompatibilityIssue.OnNext((saveVersionString, appVersionString));

				return CloudSaveDownloadStatus.CloudSaveVersionMoreRecentThatDeviceSystemVersion;
			}

			// Stamps the archive's copy of this save data with the cloud profile version and
			// upload time, so the imported slot carries those values rather than what was stored
			// when it was uploaded.
			ProcessFilesInsideCloudArchive(cloudArchive, cloudFileMetadata);

			ReplaceSaveSlot(destinationFolder, cloudArchive);

			return CloudSaveDownloadStatus.Ok;
		}

		private CloudArchive UnpackCloudFile(byte[] fileBytes)
		{
			try
			{
				return CloudArchive.Unpack(fileBytes);
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		/// <summary>
		/// Backs up the current slot first. If the write fails, it restores the backup when there
		/// was one and rethrows, so the error still reaches the download chain.
		/// </summary>
		private void ReplaceSaveSlot(string destinationFolder, CloudArchive cloudArchive)
		{
			CloudArchive currentSaveSlotCloudArchive = ReadSaveSlot(destinationFolder);

			try
			{
				WriteSaveSlot(destinationFolder, cloudArchive);
			}
			catch (Exception)
			{
				if (currentSaveSlotCloudArchive != null)
				{
					WriteSaveSlot(destinationFolder, currentSaveSlotCloudArchive);
				}

				throw;
			}
		}

		/// <summary>
		/// Does nothing when the metadata is null. Otherwise it creates or overwrites this save
		/// data's entry in the archive.
		/// </summary>
		private void ProcessFilesInsideCloudArchive(CloudArchive cloudArchive, CloudFileMetadata cloudFileMetadata)
		{
			if (cloudFileMetadata != null)
			{
				CloudSaveTransfertInfo uploadInfo = GenerateUploadInfo(cloudFileMetadata.ProfileVersion, cloudFileMetadata.LastUploaded);

				CloudSaveDataSerializable cloudSaveData = ReadDataFromArchive(cloudArchive);

				if (cloudSaveData == null)
				{
					cloudSaveData = new CloudSaveDataSerializable { U = uploadInfo };
				}
				else
				{
					cloudSaveData.U = uploadInfo;
				}

				WriteDataToArchive(cloudArchive, cloudSaveData);
			}
		}

		/// <summary>
		/// The only checks are that the archive exists and contains the version file.
		/// </summary>
		private bool CloudDataIntegrityCheck(CloudArchive cloudArchive)
		{
			if (cloudArchive == null)
			{
				return false;
			}

			_versioning.GetVersionNumberFromArchive(cloudArchive, out bool versionFileFound);
			return versionFileFound;
		}

		private void OnDownloadCompleted(CloudSaveDownloadResult result)
		{
			CleanupAfterDownloadProcess();

			// NothingNewToImport also counts as resolving a conflict. Other non-success statuses
			// leave CurrentConflict as it was.
			if (result.Success || result.Status == CloudSaveDownloadStatus.NothingNewToImport)
			{
				CurrentConflict = null;

				_onConflictResolved.OnNext(Unit.Default);
			}
		}

		/// <summary>
		/// Same cleanup as CleanupAfterDownloadProcess, without raising any event.
		/// </summary>
		private void OnDownloadProcessCanceled()
		{
			_isDownloading.Value = false;
			BasicSaveData.PreventSaving(false);
		}

		private void OnDownloadProcessError(Exception exception)
		{
			CleanupAfterDownloadProcess();
			_onDownloadError.OnNext(exception);
		}

		private void CleanupAfterDownloadProcess()
		{
			_isDownloading.Value = false;
			BasicSaveData.PreventSaving(false);
		}

		/// <summary>
		/// Returns null when storage reports no content for the directory.
		/// </summary>
		private static CloudArchive ReadSaveSlot(string saveDirectory)
		{
			SaveSlotContent saveSlotContent = SaveStorage.Current.ReadSaveSlotContent(saveDirectory);

			return saveSlotContent != null ? CloudArchive.FromSlotContent(saveSlotContent) : null;
		}

		private static void WriteSaveSlot(string saveDirectory, CloudArchive cloudArchive)
		{
			SaveStorage.Current.ReplaceSaveSlotContent(saveDirectory, cloudArchive.ToSlotContent());
		}

		/// <summary>
		/// A null payload leaves the current upload record untouched.
		/// </summary>
		public override void Load(CloudSaveDataSerializable data)
		{
			if (data == null)
			{
				return;
			}

			_lastUploadInfo = data.U;
			_uploadInfo = _lastUploadInfo;
		}

		protected override void ClearContent()
		{
			_lastUploadInfo = null;
			_uploadInfo = null;
		}

		private string GetCloudFileName()
		{
			return _cloudFileName + ".gz";
		}
		protected abstract bool AreOnlineFeatureAllowedByPlayer { get; }

		protected abstract bool IsAccountLinkedByPlayer(string saveDirectory);

        /// <summary>
        /// True when the cloud version is at most one above the local one. For example, 3 against 4
        /// gives true and 3 against 5 gives false. Any cloud version at or below the local one also
        /// gives true.
        /// </summary>
        private static bool IsCloudFileUnchangedSince(int localProfileVersion, int cloudProfileVersion)
		{
			return cloudProfileVersion <= localProfileVersion + 1;
		}

		private LocalSaveFileMetadata GenerateLocalSaveFileMetadata(string saveFolder)
		{
			DateTime lastTimeFileModified = SaveStorage.Current.GetSaveSlotLastModified(saveFolder);
			return new LocalSaveFileMetadata(saveFolder, lastTimeFileModified);
		}

		private void NotifyConflictSpotted(LocalSaveFileMetadata localFile, CloudFileMetadata cloudFile, CloudArchive cloudArchive)
		{
			CloudConflictData conflictData = new(localFile, cloudFile, cloudArchive);
			CurrentConflict = conflictData;

			_onConflictSpotted.OnNext(conflictData);
		}

		/// <summary>
		/// Read only in the download branch where the cloud version equals the stored one.
		/// </summary>
		protected abstract bool IsCheckingCloudMetadataIncreaseProfileVersion { get; }

		/// <summary>
		/// Clears the conflict without any transfer and without persisting anything.
		/// </summary>
		public void IgnoreConflict()
		{
			CurrentConflict = null;
			_onConflictIgnored.OnNext(Unit.Default);
		}

		/// <summary>
		/// Only _uploadInfo is persisted; Load restores both fields from it.
		/// </summary>
		protected override CloudSaveDataSerializable ToSerializableData()
		{
			return new CloudSaveDataSerializable { U = _uploadInfo };
		}

		/// <summary>
		/// Receives the cloud's upload time when a cloud version is adopted or imported. The
		/// overload passes the current UTC time after an upload.
		/// </summary>
		private CloudSaveTransfertInfo GenerateUploadInfo(int profileVersion, DateTime uploadTime)
		{
			return new CloudSaveTransfertInfo
				   {
					   D = SystemInfo.deviceUniqueIdentifier,
					   V = Application.version,
					   T = uploadTime.ToSeconds(),
					   P = profileVersion
				   };
		}

		private CloudSaveTransfertInfo GenerateUploadInfo(int profileVersion)
		{
			return GenerateUploadInfo(profileVersion, DateTime.UtcNow);
		}
	}
}
