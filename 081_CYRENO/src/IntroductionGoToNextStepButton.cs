/*
 * Button that moves the parent introduction container to its next step when clicked, either
 * immediately or, when the serialized flag is set, one frame later.
 */
using System;
using UITools;
using UniRx;
using UnityEngine;

public class IntroductionGoToNextStepButton : BasicButton
{
    [SerializeField]
    private bool _delayFrame = false;

    private IntroductionDataContainer _introductionData;

    private void Awake()
    {
        _introductionData = GetComponentInParent<IntroductionDataContainer>();
    }

    protected override void ClickAction()
    {
        if (_delayFrame)
        {
            // The step change runs on the next frame instead of inside this click callback; the
            // pending timer is disposed if the GameObject is destroyed first.
            Observable.TimerFrame(1)
                      .Take(1)
                      .Subscribe(_ => _introductionData.GoToNextStep())
                      .AddTo(gameObject);
        }
        else
        {
            _introductionData.GoToNextStep();
        }
    }
}
