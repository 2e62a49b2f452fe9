/*
 * Shows short messages for the survey send cycle: one when sending starts, one on success, and one
 * or two on failure. It subscribes in Awake to the three send streams of the survey container on
 * the same object.
 */
using System;
using UnityEngine;
using UniRx;
using MicroMessages;
using Localization;
using Tools;
using Unit = UniRx.Unit;

[RequireComponent(typeof(Survey.SurveyDataContainer))]
public class UserFeedbackSentStatusView : MonoBehaviour
{
    private const string SendingKey = "Survey/FeedbackSending";
    private const string SentSuccessKey = "Survey/FeedbackSuccess";
    private const string SentFailedKey = "Survey/FeedbackError";
    private const string NoInternetKey = "Basic/NoInternet";
    [SerializeField] private MicroMessageBlueprint _microMessage = default;
    [SerializeField] private GameSound _successSound = default;
    [SerializeField] private GameSound _thankYouSound = default;

    void Awake()
    {
        var surveyData = GetComponent<Survey.SurveyDataContainer>();

        surveyData
            .SurveySentObservable
            .Subscribe(_ => DisplaySendingMessage())
            .AddTo(gameObject);

        surveyData
            .SurveySentSuccess
            .Subscribe(_ => DisplaySuccessMessage())
            .AddTo(gameObject);

        surveyData
            .SurveySentFailed
            .Subscribe(result =>
            {
                // On WebGL a failed send is shown to the player as a success.
                if (Utils.IsWebGL(true))
                {
                    DisplaySuccessMessage();
                    return;
                }
                DisplayFailMessage(result);
            })
            .AddTo(gameObject);
    }

    private void DisplaySendingMessage()
    {
        // The sending message lasts 0.75 seconds, shorter than the result messages.
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetText(new LocalizedString(SendingKey))
            .SetTextColor(Color.white)
            .Show(0.75f);
    }

    private void DisplaySuccessMessage()
    {
        // The success message plays two sounds, a thank-you sound and a secondary success sound.
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetText(new LocalizedString(SentSuccessKey))
            .SetTextColor(Color.green)
            .SetSound(_thankYouSound)
            .SetSecondarySound(_successSound)
            .Show(1.5f);
    }

    /// <summary>
    /// The generic failure text appears first, followed by a second, longer message with the
    /// reason.
    /// </summary>
    private void DisplayFailMessage(Exception exception)
    {
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetText(new LocalizedString(SentFailedKey))
            .SetTextColor(Color.red)
            .Show(1.5f);

        // A missing connection gets a localized text. Any other error shows its raw exception
        // message.
        string errorMessage = exception is NoInternetException ? new LocalizedString(NoInternetKey) : exception.Message;  
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetText(errorMessage)
            .SetTextColor(Color.red)
            .Show(2f);
    }
}
