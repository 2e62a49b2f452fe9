/*
 * Single-method contract that takes an integer score to upload.
 */
namespace Tools
{
    public interface IScoreUploader
    {
        void UploadScore(int score);
    }
}
