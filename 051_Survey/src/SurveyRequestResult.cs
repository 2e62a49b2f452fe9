/*
 * Snapshot of a finished form request's status code, error, URI and done flag, taken so that the
 * request can be disposed afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Survey
{
    public class SurveyRequestResult
    {
        public readonly long ResponseCode;
        public readonly bool IsSuccess;
        public readonly string Error;
        public readonly bool IsDone;
        public readonly Uri Uri;
        public readonly Exception Exception;

        public SurveyRequestResult(UnityWebRequest request)
        {
            ResponseCode = request.responseCode;
            Error = request.error;
            IsDone = request.isDone;
            Uri = request.uri;
            // Only status 200 counts as success; any other code is treated as a failure.
            IsSuccess = request.responseCode == 200;
            Exception = new Exception(request.error);
        }

        public void Log()
        {
            if (string.IsNullOrEmpty(Error)) return;
        }
    }
}
