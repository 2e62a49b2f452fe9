using PlayFab;

namespace PlayFabHelper
{
    /// <summary>
    /// Wraps a PlayFabError to have an exception
    /// </summary>
    public class PlayFabCustomError : System.Exception
    {
        public readonly PlayFabError PlayFabError;

        /// <summary>
        /// Message example: a message "Not found" with code 1001 becomes "Not found - Code 1001".
        /// </summary>
        public PlayFabCustomError(PlayFabError playFabError) : base(
            playFabError.ErrorMessage + " - Code " + (int) playFabError.Error)
        {
            PlayFabError = playFabError;
        }
    }
}
