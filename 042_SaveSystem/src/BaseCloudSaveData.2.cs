/*
 * Packs the current save folder into a gzip archive and uploads it, or downloads a cloud archive,
 * unpacks it and copies it over a save folder, and uses a profile version counter to spot
 * conflicts between the two copies. Subclasses supply the transport (metadata lookup, upload,
 * download) and the player and account checks. `_uploadInfo` is the record that `Save()` persists
 * and `_lastUploadInfo` is the last confirmed one. An upload writes pending values into
 * `_uploadInfo`, and a failure or cancel rolls them back. A conflict is stored in
 * `CurrentConflict` and published on `OnConflictSpotted`, which also ends any upload or download
 * observable still being awaited.
 */
using System;
using System.IO;
using UniRx;
using UnityEngine;
using Tools;
using ZipTools;

namespace SaveSystem
{
    public abstract class BaseCloudSaveData : JsonBasedSaveData<CloudSaveDataSerializable>
    {
        /// <summary>
        /// First gate of both public operations; when false they return a CloudSaveDisabled result
        /// at once.
        /// </summary>
        private bool IsCloudSavedImplemented => Tools.Utils.IsCloudSaveImplemented();
        
        /// <summary>
        /// Set true when a transfer starts and reset only by the completion, error or cancel
        /// handlers, so each terminal path of the chain must reach one of them.
        /// </summary>
        private readonly ReactiveProperty<bool> _isUploading = new ReactiveProperty<bool>();
        public IReadOnlyReactiveProperty<bool> IsUploading => _isUploading;
        
        private readonly ReactiveProperty<bool> _isDownloading = new ReactiveProperty<bool>();
        public IReadOnlyReactiveProperty<bool> IsDownloading => _isDownloading;

        /// <summary>
        /// Besides informing subscribers, each emission is the TakeUntil trigger that ends the
        /// observables returned by UploadToTheCloud and DownloadFromTheCloud.
        /// </summary>
        private readonly Subject<CloudConflictData> _onConflictSpotted = new Subject<CloudConflictData>();
        public IObservable<CloudConflictData> OnConflictSpotted => _onConflictSpotted;
        
        /// <summary>
        /// Emits the cloud save's version string and the application version string when a
        /// downloaded save is newer than the application plus `_toleranceForVersionDelta`.
        /// </summary>
        private readonly Subject<(string, string)> _onVersionCompatibilityIssue = new Subject<(string, string)>();
        public IObservable<(string, string)> OnVersionCompatibilityIssue => _onVersionCompatibilityIssue;
        
        /// <summary>
        /// Emitted after a successful upload, and after a download that either succeeds or finds
        /// nothing new to import.
        /// </summary>
        private readonly Subject<Unit> _onConflictResolved = new Subject<Unit>();
        public IObservable<Unit> OnConflictResolved => _onConflictResolved;

        private readonly Subject<Unit> _onConflictIgnored = new Subject<Unit>();
        public IObservable<Unit> OnConflictIgnored => _onConflictIgnored;

        private readonly Subject<Unit> _onSaveDataUploaded = new Subject<Unit>();
        public IObservable<Unit> OnSaveDataUploaded => _onSaveDataUploaded;

        /// <summary>
        /// Set by NotifyConflictSpotted. It is cleared by a successful upload, by a download that
        /// imports or finds nothing new, or by IgnoreConflict. A forced upload reads the cloud
        /// profile version from it.
        /// </summary>
        public CloudConflictData CurrentConflict { get; private set; } = null;

        public bool IsInConflict => CurrentConflict != null;
        
        private readonly Subject<Exception> _onUploadError = new Subject<Exception>();
        public IObservable<Exception> OnUploadErrorObservable => _onUploadError;

        private readonly Subject<Exception> _onDownloadError = new Subject<Exception>();
        public IObservable<Exception> OnDownloadErrorObservable => _onDownloadError;
        
        /// <summary>
        /// When true, the conflicting cloud archive is downloaded and unpacked before the conflict
        /// is reported, so the conflict data carries the unpacked folder path; otherwise that path
        /// is empty.
        /// </summary>
        [SerializeField] private bool _predownloadDataInCaseOfConflict = true;
        /// <summary>
        /// Base name only; GetCloudFileName appends ".gz", and the result names both the cloud file
        /// and the local archive.
        /// </summary>
        [SerializeField] private string _cloudFileName = "save";
        /// <summary>
        /// How many version numbers a cloud save may be ahead of the application and still be
        /// imported: with application 10 and tolerance 2, version 12 is imported and 13 is
        /// rejected.
        /// </summary>
        [SerializeField] private int _toleranceForVersionDelta;
        [SerializeField] private BaseVersioning _versioning;
        
        public bool IsCloudSaveEnabledAndSetupByPlayer =>
            IsCloudSavedImplemented && AreOnlineFeatureAllowedByPlayer &&
            IsAccountLinkedByPlayer(GetCurrentSaveDirectory());

        /// <summary>
        /// Last confirmed upload record, restored by Load and promoted only after a successful
        /// upload; it is the rollback target whenever an upload fails or is cancelled.
        /// </summary>
        private CloudSaveTransfertInfo _lastUploadInfo;
        /// <summary>
        /// Record that ToSerializableData persists; it holds the pending version while an upload is
        /// in flight.
        /// </summary>
        private CloudSaveTransfertInfo _uploadInfo;

        /// <summary>
        /// Metadata from the latest download lookup, read later by
        /// ProcessCloudSaveFileContentObservable; null when the cloud has no file.
        /// </summary>
        private CloudFileMetadata _lastCloudFileData;

        #region  Upload

        /// <summary>
        /// The three gate failures return a status with version 0 without touching any state. Past
        /// them, the archive is built, pending info is saved and `_isUploading` is set as soon as
        /// this method is called, before anyone subscribes.
        /// </summary>
        public IObservable<CloudSaveUploadResult> UploadToTheCloud(bool force)
        {
            if (!IsCloudSavedImplemented)
            {
                return Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.CloudSaveDisabled, 0));
            }
            
            if (!AreOnlineFeatureAllowedByPlayer)
            {
                return Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.OnlineFeatureDisabled, 0));
            }

            if (!IsAccountLinkedByPlayer(GetCurrentSaveDirectory()))
            {
                return Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.AccountNotLinked, 0));
            }

            // Base version for the upload. Example: with no force and a last upload P of 5 the
            // base is 5, and PrepareFileToUpload stores 5 plus the increment as pending.
            int profileVersion = force && CurrentConflict != null
                ? CurrentConflict.CloudFile.ProfileVersion
                : (_lastUploadInfo != null ? _lastUploadInfo.P : 0);

            string fileToUploadPath = PrepareFileToUpload(profileVersion);

            _isUploading.Value = true;

            var saveDirectory = GetCurrentSaveDirectory();
            
            return GetCloudFileMetadata(GetCloudFileName(), GetCurrentSaveDirectory())
                    .Take(1)
                    .ContinueWith(cloudFileMetadata =>
                    {
                        // The cloud copy was written by a different version than the one this
                        // upload builds on, so uploading blindly would overwrite foreign progress.
                        if (cloudFileMetadata != null && cloudFileMetadata.ProfileVersion != profileVersion)
                        {
                            if (force)
                            {
                                // Forced: the cloud version is adopted as the base, and the
                                // archive and pending info are rebuilt from it. The outer variable
                                // is reassigned so the Do handlers delete the rebuilt archive.
                                profileVersion = cloudFileMetadata.ProfileVersion;
                                fileToUploadPath = PrepareFileToUpload(profileVersion);
                                return UploadToTheCloudProcess(fileToUploadPath, profileVersion);
                            }
                            else
                            {
                                // Not forced: a conflict is reported, and its emission on
                                // `_onConflictSpotted` ends the returned observable through
                                // TakeUntil.
                                return ConflictSpottedDuringUploadObservable(saveDirectory, cloudFileMetadata);
                            }
                        }

                        // The cloud has no file but a version is remembered locally, so numbering
                        // restarts at 0 and the first cloud copy becomes 0 plus the increment.
                        if(cloudFileMetadata == null && profileVersion != 0)
                        {
                            profileVersion = 0;
                            fileToUploadPath = PrepareFileToUpload(profileVersion);
                        }

                        return UploadToTheCloudProcess(fileToUploadPath, profileVersion);
                    })
                    .DoOnCancel(OnUploadProcessCanceled)
                    .Do(result => OnUploadCloudDataCompleted(result, fileToUploadPath))
                    .DoOnError(exception => OnUploadError(exception, fileToUploadPath))
                    .TakeUntil(_onConflictSpotted); // This is used to force the stop of NOT the actual observable (UploadToCloudProcess) but ONLY the http signal
                                                    // But the code is still processed so this the actual upload process is not cancelled but we don t wait for it anymore
        }

        /// <summary>
        /// Local metadata comes from the current save directory, while the download uses the
        /// directory captured by the caller. Both branches notify the conflict first and then throw
        /// OperationCanceledException.
        /// </summary>
        private IObservable<CloudSaveUploadResult> ConflictSpottedDuringUploadObservable(string saveDirectory, CloudFileMetadata cloudFileMetadata)
        {
            var localSaveMetadata = GenerateLocalSaveFileMetadata(GetCurrentSaveDirectory());

            if (!_predownloadDataInCaseOfConflict)
            {
                NotifyConflictSpotted(localSaveMetadata, cloudFileMetadata, "");
                return Observable.Throw<CloudSaveUploadResult>(new OperationCanceledException("Conflict detected"));
            }
            
            return DownloadFromCloudProcess(saveDirectory, cloudFileMetadata.Url)
                .ContinueWith(result =>
                {
                    string cloudFilesTempFolder = "";
                    if (result != null)
                    {
                        // Unpacks into the shared temporary folder. That folder is wiped by the
                        // next PrepareCloudFilesInLocal call and by download cleanup, so the path
                        // handed to the conflict stays valid only until then.
                        PrepareCloudFilesInLocal(result, out _, out cloudFilesTempFolder);
                    }

                    NotifyConflictSpotted(localSaveMetadata, cloudFileMetadata, cloudFilesTempFolder);
                
                    return Observable.Throw<CloudSaveUploadResult>(
                        new OperationCanceledException("Conflict detected"));
                });
        }

        protected abstract IObservable<byte[]>                    DownloadFromCloudProcess    (string saveDirectory, string url);
        protected abstract IObservable<CloudSaveUploadResult>     UploadToTheCloudProcess     (string filePath, int profileVersion);
        protected abstract IObservable<CloudFileMetadata>         GetCloudFileMetadata        (string cloudFileName, string saveDirectory);
        /// <summary>
        /// Added to the base version when the pending upload record is built; for example, base 5
        /// with increment 1 gives pending P 6.
        /// </summary>
        protected abstract int GetProfileVersionIncrement();
        
        protected abstract bool AreOnlineFeatureAllowedByPlayer { get; }
        protected abstract bool IsAccountLinkedByPlayer(string saveDirectory);
        /// <summary>
        /// When true, a download that finds the cloud version equal to the local one bumps the
        /// local version by one.
        /// </summary>
        protected abstract bool IsCheckingCloudMetadataIncreaseProfileVersion { get; }

        /// <summary>
        /// Cancel path: restores the confirmed record, persists it and clears the flag. The archive
        /// is not deleted here.
        /// </summary>
        private void OnUploadProcessCanceled()
        {
            _uploadInfo = _lastUploadInfo;
            Save();
            _isUploading.Value = false;
        }

        /// <summary>
        /// Compresses first, then stores and persists the pending record, so a crash mid-upload
        /// leaves the pending version on disk until a completion or cancel rolls it back.
        /// </summary>
        private string PrepareFileToUpload(int profileVersion)
        {
            string fileToUploadPath = CompressCurrentDirectory();

            _uploadInfo = GenerateUploadInfo(profileVersion + GetProfileVersionIncrement());
            Save();

            return fileToUploadPath;
        }

        /// <summary>
        /// The archive sits next to the save folder in its parent directory under a fixed name, so
        /// every preparation overwrites the same path.
        /// </summary>
        private string CompressCurrentDirectory()
        {
            var localCurrentSaveFolder = GetCurrentSaveDirectory();
            var fileName = GetCloudFileName();
            var tempFile = Path.Combine(localCurrentSaveFolder.GetParentDirectory(),
                                        fileName);

            FileCompressor.CompressFolderToGzip(localCurrentSaveFolder, tempFile);

            return tempFile;
        }
        
        /// <summary>
        /// Runs the normal completion handler with an UnknownError result so the archive deletion
        /// and rollback happen, then forwards the exception.
        /// </summary>
        private void OnUploadError(Exception exception, string tempFile)
        {
            OnUploadCloudDataCompleted(new CloudSaveUploadResult(CloudSaveUploadStatus.UnknownError, 0), tempFile);
            _onUploadError.OnNext(exception);
        }

        /// <summary>
        /// Deletes the archive in every case. On success, a profile version reported by the
        /// transport wins over the pending one. Example: pending 6 with a reported 7 regenerates
        /// the record with 7 and the current time, then promotes it to confirmed and clears any
        /// conflict.
        /// </summary>
        private void OnUploadCloudDataCompleted(CloudSaveUploadResult result, string tempFile)
        {
            File.Delete(tempFile);
            
            if (result.Success)
            {
                if (result.ProfileVersion != _uploadInfo.P)
                {
                    _uploadInfo = GenerateUploadInfo(result.ProfileVersion);
                    Save();
                }

                _lastUploadInfo = _uploadInfo;
                CurrentConflict = null;
                _onSaveDataUploaded.OnNext(Unit.Default);
                _onConflictResolved.OnNext(Unit.Default);
            }
            else
            {
                _uploadInfo = _lastUploadInfo;
                Save();
            }

            _isUploading.Value = false;
        }

        #endregion

        #region Download

        /// <summary>
        /// PreventSaving(true) is paired with PreventSaving(false) in the completion, error and
        /// cancel handlers. The gate returns happen before it, so they need no release.
        /// </summary>
        public IObservable<CloudSaveDownloadResult> DownloadFromTheCloud(string saveDirectory, bool force = false)
        {
            if (!IsCloudSavedImplemented)
            {
                return Observable.Return(new CloudSaveDownloadResult(CloudSaveDownloadStatus.CloudSaveDisabled));
            }
            
            if (!AreOnlineFeatureAllowedByPlayer)
            {
                return Observable.Return(new CloudSaveDownloadResult(CloudSaveDownloadStatus.OnlineFeatureDisabled));
            }

            if (!IsAccountLinkedByPlayer(saveDirectory))
            {
                return Observable.Return(new CloudSaveDownloadResult(CloudSaveDownloadStatus.AccountNotLinked));
            }

            _isDownloading.Value = true;
            BasicSaveData.PreventSaving(true);
            return GetCloudFileMetadata(GetCloudFileName(), saveDirectory)
                    .Take(1) // In case the Observable is based on a trigger. LoadOnlyOnce Fix the input but we dont know what happen so we still need the take one
                             // Taking 1 asynchrnously join the 2 Observable with the first occurence of the 1st one and then call the 1 to complete the 2nd
                    .ContinueWith(cloudFileMetadata =>
                        {
                            // Stored before the null check so that a missing cloud file also
                            // reaches the later processing step as null metadata.
                            _lastCloudFileData = cloudFileMetadata;
                        
                            if (cloudFileMetadata == null)
                            {
                                return Observable.Return<byte[]>(null);
                            }

                            // The cloud holds the same version as the local record, so there is
                            // nothing to import and a null byte array flows on.
                            if (cloudFileMetadata != null && _uploadInfo != null &&
                                cloudFileMetadata.ProfileVersion == _uploadInfo.P)
                            {
                                if(IsCheckingCloudMetadataIncreaseProfileVersion)
                                {
                                    // Example: a local P of 4 becomes 5 in both records and is
                                    // persisted, so the next upload builds on 5.
                                    _uploadInfo.P = _uploadInfo.P + 1;
                                    _lastUploadInfo = _uploadInfo;
                                    Save();
                                }

                                return Observable.Return<byte[]>(null);
                            }

                            var localSaveFileMetadata = GenerateLocalSaveFileMetadata(saveDirectory);

                            // Local files edited after the cloud copy was uploaded mean local
                            // progress would be lost. Example: local 12:05 against cloud 12:00 is
                            // a conflict unless forced.
                            if (!force && localSaveFileMetadata.LastEdited > cloudFileMetadata.LastUploaded)
                            {
                                return ConflictSpottedDuringDownloadObservable(saveDirectory, localSaveFileMetadata, cloudFileMetadata);
                            }
                            else
                            {
                                return DownloadFromCloudProcess(saveDirectory, cloudFileMetadata.Url);
                            }
                        })
                        .Take(1)
                        .ContinueWith(fileData =>
                        {
                            // Null bytes, from a missing cloud file or matching versions, become
                            // NothingNewToImport.
                            return ProcessCloudSaveFileContentObservable(saveDirectory, fileData);
                        })
                        .DoOnCancel(OnDownloadProcessCanceled)
                        .Do(OnDownloadCompleted)
                        .DoOnError(OnDownloadProcessError)
                        .TakeUntil(
                            _onConflictSpotted); // This is used to force the stop of NOT the actual observable (DownloadFromCloudProcess) but ONLY the http signal // But the code is still processed so this the actual upload process is not cancelled but we don t wait for it anymore
        }

        /// <summary>
        /// Mirrors the upload conflict path but yields byte data. It always ends in
        /// OperationCanceledException after the conflict is published.
        /// </summary>
        private IObservable<byte[]> ConflictSpottedDuringDownloadObservable(string saveDirectory, LocalSaveFileMetadata localSaveFileMetadata, CloudFileMetadata cloudFileMetadata)
        {
            if (!_predownloadDataInCaseOfConflict)
            {
                NotifyConflictSpotted(localSaveFileMetadata, cloudFileMetadata, "");
                return Observable.Throw<byte[]>(new OperationCanceledException("Conflict detected"));
            }
            
            return DownloadFromCloudProcess(saveDirectory, cloudFileMetadata.Url)
                .ContinueWith(result =>
                {
                    string cloudFilesTempFolder = "";
                    if (result != null)
                    {
                        PrepareCloudFilesInLocal(result, out _, out cloudFilesTempFolder);
                    }

                    NotifyConflictSpotted(localSaveFileMetadata, cloudFileMetadata, cloudFilesTempFolder);
                
                    return Observable.Throw<byte[]>(
                        new OperationCanceledException("Conflict detected"));
                });
        }

        private IObservable<CloudSaveDownloadResult> ProcessCloudSaveFileContentObservable(string destinationFolder, byte[] fileBytes)
        {
            return Observable.Return(new CloudSaveDownloadResult(ProcessCloudSaveFileContent(destinationFolder, fileBytes, _lastCloudFileData)));
        }
        
        /// <summary>
        /// Steps in order: unpack to temp, check integrity, reject versions that are too new, stamp
        /// cloud metadata into the unpacked data, then copy over the destination with a backup. Any
        /// early return leaves the destination untouched.
        /// </summary>
        private CloudSaveDownloadStatus ProcessCloudSaveFileContent(string destinationFolder, byte[] fileBytes, CloudFileMetadata cloudFileMetadata)
        {
            if (fileBytes == null)
            {
                return CloudSaveDownloadStatus.NothingNewToImport;
            }

            PrepareCloudFilesInLocal(fileBytes, out var tempRootFolder, out var cloudSaveFolder);

            if (!CloudDataIntegrityCheck(cloudSaveFolder))
            {
                return CloudSaveDownloadStatus.CloudDataMalformed;
            }

            int applicationVersionNumber = BaseVersioning.GetApplicationVersionNumber();
            int versionNumber = _versioning.GetVersionNumber(cloudSaveFolder, out var isVersionNumberExtractionSuccess);

            // Example: application 10, tolerance 0 and cloud 11 triggers the compatibility notice
            // and returns without copying.
            if (isVersionNumberExtractionSuccess && versionNumber > applicationVersionNumber + _toleranceForVersionDelta)
            {
                var saveVersion = _versioning.GetSaveVersion(cloudSaveFolder, out var isVersionExtractionSucceeded);
                var gameVersion = BaseVersioning.GetApplicationVersion();
                _onVersionCompatibilityIssue.OnNext((saveVersion, gameVersion));
                return CloudSaveDownloadStatus.CloudSaveVersionMoreRecentThatDeviceSystemVersion;
            }

            // Stamping happens in the temp copy before the copy step, so the destination receives
            // a record matching the cloud version.
            ProcessFilesInsideCloudFolder(cloudSaveFolder, cloudFileMetadata);
            CopyTemporaryLocalCloudFilesToDestination(tempRootFolder, cloudSaveFolder, destinationFolder);

            return CloudSaveDownloadStatus.Ok;
        }

        /// <summary>
        /// Clears the shared temp folder first so leftovers from an earlier download or conflict
        /// cannot mix with the new archive.
        /// </summary>
        private void PrepareCloudFilesInLocal(byte[] fileBytes, out string tempRootFolder, out string cloudSaveFolder)
        {
            DeleteDownloadFileTempFolder();
            tempRootFolder = GetDownloadedFileTemporaryFolder();
            var parentDirectory = PutCloudFilesIntoTemporaryFolder(fileBytes, tempRootFolder);
            cloudSaveFolder = parentDirectory.GetFirstFolderInside();
        }

        /// <summary>
        /// Writes the raw archive as `&lt;temp&gt;/Save/&lt;name&gt;.gz` and decompresses it into
        /// `&lt;temp&gt;/Save/SaveContent`, whose inner folder the caller then picks.
        /// </summary>
        private string PutCloudFilesIntoTemporaryFolder(byte[] fileBytes, string tempRootFolder)
        {
            Directory.CreateDirectory(tempRootFolder);

            var fileName = GetCloudFileName();
            var cloudFilesArchivePath = Path.Combine(tempRootFolder, fileName);

            File.WriteAllBytes(cloudFilesArchivePath, fileBytes);

            var tempFolderForCloudFile = Path.Combine(tempRootFolder, "SaveContent");
            FileCompressor.DecompressGzipToFolder(cloudFilesArchivePath, tempFolderForCloudFile);
            return tempFolderForCloudFile;
        }

        /// <summary>
        /// The destination's current content is copied to SaveBackup under the temp root before it
        /// is overwritten. If overwriting throws, the backup is copied back and the exception
        /// rethrown; the backup goes away with the temp folder at cleanup.
        /// </summary>
        private void CopyTemporaryLocalCloudFilesToDestination(string tempRootFolder, string cloudSaveFolder,
                                                               string destinationFolder)
        {
            var tempFolderForSaveBackup = Path.Combine(tempRootFolder, "SaveBackup");
            destinationFolder.CopyDirectoryContent(tempFolderForSaveBackup, true);

            try
            {
                cloudSaveFolder.CopyDirectoryContent(destinationFolder, true);
            }
            catch (Exception e)
            {
                tempFolderForSaveBackup.CopyDirectoryContent(destinationFolder, true);
                throw e;
            }
        }

        /// <summary>
        /// Replaces the record in the downloaded data with the cloud version and upload time, so
        /// that after import a later download sees equal versions and skips. Null metadata leaves
        /// the files as they are.
        /// </summary>
        private void ProcessFilesInsideCloudFolder(string folder, CloudFileMetadata cloudFileMetadata)
        {
            if (cloudFileMetadata != null)
            {
                var uploadInfo = GenerateUploadInfo(cloudFileMetadata.ProfileVersion,
                                                    cloudFileMetadata.LastUploaded);

                var serializableData = ReadData(folder);

                if (serializableData == null)
                {
                    serializableData = new CloudSaveDataSerializable() { U = uploadInfo };
                }
                else
                {
                    serializableData.U = uploadInfo;
                }

                WriteData(folder, serializableData);
            }
        }

        /// <summary>
        /// A folder counts as valid only when it is non-empty and the versioning component can
        /// extract a version number from it.
        /// </summary>
        private bool CloudDataIntegrityCheck(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }

            _versioning.GetVersionNumber(folder, out var isVersionExtractionSucceeded);
            
            return isVersionExtractionSucceeded;
        }

        /// <summary>
        /// Always releases the flag, the temp folder and the saving lock. The conflict is cleared
        /// only on success or NothingNewToImport, not on malformed or too-new data.
        /// </summary>
        private void OnDownloadCompleted(CloudSaveDownloadResult result)
        {
            CleanupAfterDownloadProcess();

            if (result.Success || result.Status == CloudSaveDownloadStatus.NothingNewToImport)
            {
                CurrentConflict = null;
                _onConflictResolved.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Unlike CleanupAfterDownloadProcess, this does not delete the temp folder.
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
            DeleteDownloadFileTempFolder();
            BasicSaveData.PreventSaving(false);
        }

        private void DeleteDownloadFileTempFolder()
        {
            GetDownloadedFileTemporaryFolder().DeleteFolderAndItsContentIfExisting();
        }

        /// <summary>
        /// One fixed location is shared by downloads and by both conflict pre-download paths.
        /// </summary>
        private string GetDownloadedFileTemporaryFolder()
        {
            return Path.Combine(ApplicationPaths.GetLocalTempFolder(), "Save");
        }

        #endregion

        #region ISaveData

        /// <summary>
        /// Restores both records from the persisted one; null data leaves the current values
        /// untouched.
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

        #endregion

        private string GetCloudFileName()
        {
            return _cloudFileName  + ".gz";
        }

        /// <summary>
        /// The local edit time is the newest file write time in the folder, compared against the
        /// cloud's LastUploaded when detecting conflicts.
        /// </summary>
        private LocalSaveFileMetadata GenerateLocalSaveFileMetadata(string saveFolder)
        {
            var latestFileWriteTime = saveFolder.GetMostRecentFileTime();
            var localSaveFileMetadata = new LocalSaveFileMetadata(saveFolder, latestFileWriteTime);
            return localSaveFileMetadata;
        }
        
        /// <summary>
        /// CurrentConflict is set before emitting, so subscribers already see IsInConflict true;
        /// the emission also ends any transfer awaited through TakeUntil.
        /// </summary>
        private void NotifyConflictSpotted(LocalSaveFileMetadata localFile, CloudFileMetadata cloudFile, string cloudFilesTempFolder)
        {
            CloudConflictData conflict =
                new CloudConflictData(localFile, cloudFile, cloudFilesTempFolder);
            CurrentConflict = conflict;
            _onConflictSpotted.OnNext(conflict);
        }

        /// <summary>
        /// Versions are not touched, so a later non-forced upload can detect the same conflict
        /// again.
        /// </summary>
        public void IgnoreConflict()
        {
            CurrentConflict = null;
            _onConflictIgnored.OnNext(Unit.Default);
        }
        
        #region Serialization

        /// <summary>
        /// Persists the pending record, which is why rollbacks reassign `_uploadInfo` before
        /// calling Save.
        /// </summary>
        protected override CloudSaveDataSerializable ToSerializableData()
        {
            return new CloudSaveDataSerializable() { U = _uploadInfo };
        }

        /// <summary>
        /// Stamps the device identifier, the application version, the time converted by ToSeconds,
        /// and the given profile version.
        /// </summary>
        private CloudSaveTransfertInfo GenerateUploadInfo(int profileVersion, DateTime uploadTime)
        {
            return new CloudSaveTransfertInfo()
            {
                D = SystemInfo.deviceUniqueIdentifier,
                V = Application.version,
                T = uploadTime.ToSeconds(),
                P = profileVersion
            };
        }

        private CloudSaveTransfertInfo GenerateUploadInfo(int profileVersion)
        {
            // Records the time in UTC.
            return GenerateUploadInfo(profileVersion, DateTime.UtcNow);
        }

        #endregion
    }
}
