namespace SaveSystem
{
	public enum CloudSaveDownloadStatus
	{
		Ok,
		NothingNewToImport,
		/// <summary>
		/// Same value as NothingNewToImport, the name the download button reads.
		/// </summary>
		NothingToDownload = NothingNewToImport,
		CloudDataMalformed,
		/// <summary>
		/// Same value as CloudDataMalformed, the name the download button's error table uses.
		/// </summary>
		DataMalformed = CloudDataMalformed,
		CloudSaveDisabled,
		/// <summary>
		/// Same value as CloudSaveDisabled, the name the download button's error table uses.
		/// </summary>
		SaveCloudDisabled = CloudSaveDisabled,
		OnlineFeatureDisabled,
		AccountNotLinked,
		CloudSaveVersionMoreRecentThatDeviceSystemVersion,
		UploadFlowStartedMidDownload
	}
}
