/*
 * Scene component that owns one survey and its in-progress response, tracks whether the compulsory
 * answers are filled, and sends the response. The survey is built lazily: in dev builds it comes
 * from the dev asset when one is set, otherwise from the main asset. Enabling the object starts a
 * fresh response. Question components answer through AnswerQuestion, which updates Status.
 * SendSurvey publishes the response and then forwards the outcome of the send as a success or a
 * failure stream.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Survey
{
    public class SurveyDataContainer : MonoBehaviour
    {
        [SerializeField] private SurveyData _data;
        [Header("Optional")] [SerializeField] private SurveyData _devData;

        /// <summary>
        /// Holds only the latest send subscription; replacing it disposes the previous one, which
        /// cancels a request that has not finished.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private readonly Subject<SurveyResponse> _surveySent = new Subject<SurveyResponse>();
        private readonly Subject<SurveyRequestResult> _surveySentSuccess = new Subject<SurveyRequestResult>();
        private readonly Subject<Exception> _surveySentFailed = new Subject<Exception>();

        private readonly ReactiveProperty<SurveyStatus> _status = new ReactiveProperty<SurveyStatus>(SurveyStatus.OK);

        private Survey _survey;
        private SurveyResponse _surveyResponse;

        /// <summary>
        /// Built once and kept for the component's lifetime, so re-enabling the object reuses the
        /// same questions.
        /// </summary>
        private Survey SurveyLazy
        {
            get
            {
                if (_survey == null)
                {
                    if (Utils.IsDev())
                    {
                        // In dev builds the dev asset is used when one is assigned; with none
                        // assigned, the main asset is used.
                        if (_devData == null) _survey = _data.GetSurvey();
                        else _survey = _devData.GetSurvey();
                    }
                    else
                    {
                        _survey = _data.GetSurvey();
                    }
                }

                return _survey;
            }
        }

        public IObservable<SurveyResponse> SurveySentObservable => _surveySent;
        public IObservable<SurveyRequestResult> SurveySentSuccess => _surveySentSuccess;
        public IObservable<Exception> SurveySentFailed => _surveySentFailed;
        public IReadOnlyReactiveProperty<SurveyStatus> Status => _status;

        void OnEnable()
        {
            StartSurvey();
        }

        private void StartSurvey()
        {
            // Every enable discards earlier answers, so the status starts as FillMissing if any
            // question is compulsory.
            _surveyResponse = new SurveyResponse(SurveyLazy);
            RefreshStatus();
        }

        private void RefreshStatus()
        {
            if (_surveyResponse.IsEverythingFilled()) _status.Value = SurveyStatus.OK;
            else _status.Value = SurveyStatus.FillMissing;
        }

        public void AnswerQuestion(SurveyQuestion question, string value)
        {
            _surveyResponse.Add(question, value);
            RefreshStatus();
        }

        public void AnswerQuestion(string label, string value)
        {
            var q = _survey.GetQuestion(label);
            if (q == null) return;

            AnswerQuestion(q, value);
        }

        public void SendSurvey()
        {
            // Listeners are told before the request starts, whether or not it later succeeds.
            _surveySent.OnNext(_surveyResponse);

            _disposable.Disposable?.Dispose();
            _disposable.Disposable = SurveyLazy.Send(_surveyResponse)
                .Subscribe(
                    OnSendSurveyCompleted,
                    OnSendSurveyError
                );
        }

        private void OnSendSurveyCompleted(SurveyRequestResult result)
        {
            result.Log();

            // A result with any status other than 200 counts as a failure and carries an exception
            // built from the request's error text.
            if (result.IsSuccess) _surveySentSuccess.OnNext(result);
            else _surveySentFailed.OnNext(result.Exception);
        }

        private void OnSendSurveyError(Exception error)
        {
            // Reached for errors raised by the send observable itself, such as
            // NoInternetException.
            _surveySentFailed.OnNext(error);
        }

        public SurveyQuestion GetQuestion(int index) => SurveyLazy.GetQuestion(index);
        public SurveyQuestion GetQuestion(string label) => SurveyLazy.GetQuestion(label);
    }
}
