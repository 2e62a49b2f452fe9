/*
 * Wraps a download status, and Success is true only when that status is Ok.
 */
namespace SaveSystem
{
    public record CloudSaveDownloadResult(CloudSaveDownloadStatus Status)
    {
        public bool Success => Status == CloudSaveDownloadStatus.Ok;
    }
}
