/*
 * Submits a survey response as an HTTP POST to a hosted form's response endpoint and reports the
 * outcome through an observable. Send wraps SendRequestRoutine in a coroutine-backed observable.
 * The routine checks reachability, builds the request with GenerateWebRequest and polls it every
 * frame until it finishes or is cancelled. It then emits one SurveyRequestResult and completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Survey
{
    public class GoogleForm : Survey
    {
        /// <summary>
        /// Applied to the request's timeout, which UnityWebRequest measures in seconds.
        /// </summary>
        private const int TimeOutSeconds = 30;
        public readonly string FormId;

        public GoogleForm(
            string formId,
            SurveyQuestion[] questions) : base(questions)
        {
            FormId = formId;
        }

        public override IObservable<SurveyRequestResult> Send(SurveyResponse response)
        {
            // Nothing is sent until something subscribes. Each subscription starts its own
            // coroutine and request, and disposing the subscription sets the cancellation token.
            return Observable.FromCoroutine<SurveyRequestResult>(
                (observer, cancellationToken) => SendRequestRoutine(
                    response,
                    observer,
                    cancellationToken)
            );
        }

        private UnityWebRequest GenerateWebRequest(SurveyResponse response)
        {
            var form = new WWWForm();

            // Each answered question becomes one form field; questions that have no entry in the
            // dictionary are not posted.
            foreach (var entry in response.Responses)
            {
                // The field name is "entry." followed by the question Id, so Id 12345 gives the
                // field "entry.12345".
                var formId = GetFormFieldId(entry.Key);
                var value = entry.Value;
                form.AddField(formId, value);
            }

            var request = UnityWebRequest.Post(GetSendUrl(), form);
            request.timeout = TimeOutSeconds;

            return request;
        }

        private IEnumerator SendRequestRoutine(
            SurveyResponse response,
            IObserver<SurveyRequestResult> observer,
            CancellationToken cancellationToken)
        {
            // Fails fast with NoInternetException, without creating a request, when the device
            // reports no network.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                observer.OnError(new NoInternetException());
                yield break;
            }

            var request = GenerateWebRequest(response);
            request.SendWebRequest();

            while (!request.isDone && !cancellationToken.IsCancellationRequested) yield return null;

            // On cancellation the observer receives no notification; the request is only disposed.
            if (cancellationToken.IsCancellationRequested)
            {
                request.Dispose();
                yield break;
            }

            // An HTTP error status still arrives through OnNext, not OnError; the result's
            // IsSuccess tells the two apart.
            observer.OnNext(new SurveyRequestResult(request));
            observer.OnCompleted();
            // Disposing after notifying is possible because SurveyRequestResult copies everything
            // it needs from the request in its constructor.
            request.Dispose();
        }

        private string GetSendUrl() => $"https://docs.google.com/forms/d/{FormId}/formResponse";
        private string GetFormFieldId(SurveyQuestion question) => $"entry.{question.Id}";
    }
}
