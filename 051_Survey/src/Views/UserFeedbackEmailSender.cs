/*
 * After a survey is sent, waits a short delay and then, if the user ticked the email toggle, opens
 * an email to the support address. The subject carries the player id and the body carries the
 * answers. It listens to the SurveyDataContainer on the same object, so it reacts to the send
 * attempt rather than to its result.
 */
using System;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace Survey.Views
{
    [RequireComponent(typeof(SurveyDataContainer))]
    public class UserFeedbackEmailSender : MonoBehaviour
    {
        /// <summary>
        /// Delay in seconds between the send event and opening the email.
        /// </summary>
        private const float OpenDelaySec = 0.3f;
        [SerializeField] private UserFeedbackEmailToggle _toggle;
        [SerializeField] private StringDataHolder _supportEmail;
        [SerializeField] private GameText _emailText;
        [SerializeField] private PlayerIdSavedData _playerId;

        private void Start()
        {
            var container = GetComponent<SurveyDataContainer>();
            container.SurveySentObservable.Delay(TimeSpan.FromSeconds(OpenDelaySec))
                .Subscribe(OpenEmailApplicationIfNeeded)
                .AddTo(gameObject);
        }

        private void OpenEmailApplicationIfNeeded(SurveyResponse survey)
        {
            if (!_toggle.IsOn) return;

            Utils.SendEmail(_supportEmail.Value, GetEmailSubject(), GetEmailBody(survey));
        }

        private string GetEmailSubject()
        {
            return $"Feedback [{_playerId.Id}]";
        }


        private string GetEmailBody(SurveyResponse survey)
        {
            var sb = new System.Text.StringBuilder();

            sb.Append((string) _emailText);

            // Five line breaks separate the user-facing text from the metadata block.
            const int marginSize = 5;

            for (var i = 0; i < marginSize; i++)
            {
                sb.AppendLine();
            }

            sb.AppendLine("--------------------------------");
            sb.AppendLine("Metadata:");
            // Only answer values are listed, in the dictionary's enumeration order and without
            // their questions, so the answers "Yes" and "Fine" give "Yes;Fine".
            sb.AppendLine(string.Join(";", survey.Responses.Select(r => r.Value)));
            sb.AppendLine("--------------------------------");

            return sb.ToString();
        }
    }
}
