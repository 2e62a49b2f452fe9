/*
 * Reports the progress of a survey send through short on-screen messages. A white note appears
 * when sending starts, and a green note with two sounds appears on success. A failure shows a red
 * error note followed by a second red note giving the reason. Subscriptions are made in Awake on
 * the required sibling survey container and end with this game object.
 */
using System;
using Tools;
using Localization;
using MicroMessages;
using Survey;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(SurveyDataContainer))]
public class UserFeedbackSentStatusView : MonoBehaviour
{
    private const string SendingKey = "Survey/FeedbackSending";
    private const string SentSuccessKey = "Survey/FeedbackSuccess";
    private const string SentFailedKey = "Survey/FeedbackError";
    private const string NoInternetKey = "Basic/NoInternet";
    
    [SerializeField]
    private MicroMessageBlueprint _microMessage;
    [SerializeField]
    private GameSound _successSound;
    [SerializeField]
    private GameSound _thankYouSound;

    private void Awake()
    {
        var data = GetComponent<SurveyDataContainer>();
        
        data.SurveySentObservable.Subscribe(_ =>
        {
            DisplaySendingMessage();
        }).AddTo(gameObject);

        data.SurveySentSuccess.Subscribe((_) =>
        {
            DisplaySuccessMessage();
        }).AddTo(gameObject);

        data.SurveySentFailed.Subscribe((result) =>
        {
            // When Utils.IsWebGL(true) holds, a failure is shown exactly like a success, and the
            // exception is not displayed.
            if (Utils.IsWebGL(true))
            {
                DisplaySuccessMessage();
            }
            else
            {
                DisplayFailMessage(result);
            }
        }).AddTo(gameObject);
    }

    private void DisplaySendingMessage()
    {
        MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
            .SetText(new LocalizedString(SendingKey))
            .SetTextColor(Color.white)
            .Show(0.75f);
    }

    private void DisplaySuccessMessage()
    {
        MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
            .SetText(new LocalizedString(SentSuccessKey))
            .SetTextColor(Color.green)
            .SetSound(_thankYouSound)
            .SetSecondarySound(_successSound)
            .Show(1.5f);
    }

    private void DisplayFailMessage(Exception exception)
    {
        MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
            .SetText(new LocalizedString(SentFailedKey))
            .SetTextColor(Color.red)
            .Show(1.5f);

        // A NoInternetException is replaced by the localized no-internet text. Any other exception
        // shows its raw Message.
        var exceptionMessage = exception is NoInternetException
            ? new LocalizedString(NoInternetKey)
            : exception.Message;

        // This second message is created right after the generic error and is given a longer time,
        // 2 against 1.5, so it remains after the first one goes.
        MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
            .SetText(exceptionMessage)
            .SetTextColor(Color.red)
            .Show(2f);
    }
}
