namespace SaveSystem
{
	public enum CloudSaveUploadStatus
	{
		Ok,
		/// <summary>
		/// Same value as Ok: cloud holders report a done upload as Success, and
		/// CloudSaveUploadResult.Success tests Ok.
		/// </summary>
		Success = Ok,
		Failed,
		UnknownError,
		CloudSaveDisabled,
		/// <summary>
		/// Same value as CloudSaveDisabled, the name the upload button's error table uses.
		/// </summary>
		SaveCloudDisabled = CloudSaveDisabled,
		OnlineFeatureDisabled,
		AccountNotLinked
	}
}
