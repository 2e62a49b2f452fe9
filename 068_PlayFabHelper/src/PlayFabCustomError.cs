/*
 * Wraps a PlayFabError as an exception whose message is the error text followed by " - Code " and
 * its numeric code.
 */
using System;
using PlayFab;

namespace PlayFabHelper
{
    public class PlayFabCustomError : Exception
    {
        public readonly PlayFabError PlayFabError;

        public PlayFabCustomError(PlayFabError playFabError) : base(playFabError.ErrorMessage + " - Code " + (int)playFabError.Error)
        {
            PlayFabError = playFabError;
        }
    }
}
