/*
 * Pairs an upload status with a profile version that defaults to 0, and Success means Ok.
 */
namespace SaveSystem
{
    public record CloudSaveUploadResult(CloudSaveUploadStatus Status, int ProfileVersion = 0)
    {
        public bool Success => Status == CloudSaveUploadStatus.Ok;
    }
}
