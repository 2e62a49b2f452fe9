/*
 * Send button that is enabled only while the nearest parent SurveyDataContainer reports that all
 * compulsory answers are filled. A click sends the survey.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace Survey
{
    public class SurveySendButton : BasicButton
    {
        private SurveyDataContainer _data;

        private void Awake()
        {
            _data = GetComponentInParent<SurveyDataContainer>();
        }

        protected override void Start()
        {
            base.Start();

            _data.Status.Subscribe(status => Enable(status == SurveyStatus.OK)).AddTo(gameObject);
        }

        protected override void ClickAction()
        {
            // Sending waits one Update frame after the click.
            Observable.TimerFrame(1, FrameCountType.Update).Subscribe(_ => { _data.SendSurvey(); });
        }
    }
}
