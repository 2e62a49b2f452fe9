/*
 * Drives the next-step button's visibility from the child text typer. It hides whenever typing
 * starts. It shows 0.3 seconds after the full text is typed, but only if the current step, cached
 * from the parent container's step stream, allows auto next step.
 */
using System;
using TextTools;
using UITools;
using UniRx;
using UnityEngine;

public class IntroductionGoToNextStepButtonView : WidgetWithContent
{
    private IntroductionData.Step _currentStep;
    private const float DelayToAllowExit = .3f;

    private void Awake()
    {
        GetComponentInParent<IntroductionDataContainer>().OnStepChanged
                .Subscribe(step => { _currentStep = step; })
                .AddTo(gameObject);
        
        TextTyper textTyper = GetComponentInChildren<TextTyper>(true);
        // The step read is the one current when the delayed value arrives, not when typing
        // finished, so a step change within the 0.3 s decides visibility.
        textTyper.OnFullTextTyped.Delay(TimeSpan.FromSeconds(DelayToAllowExit))
                 .Subscribe(_ => Show(_currentStep.AutoNextStep))
                 .AddTo(gameObject);
        textTyper.OnStartTyping
                 .Subscribe(_ => Show(false))
                 .AddTo(gameObject);
    }
}
