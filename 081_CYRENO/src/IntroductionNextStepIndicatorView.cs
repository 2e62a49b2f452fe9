/*
 * Shows the next-step indicator after each page of the child text typer finishes, but only when
 * the current step allows auto next step. The current step is cached from the parent introduction
 * container, and the indicator hides again whenever typing starts.
 */
using System;
using TextTools;
using UITools;
using UniRx;
using UnityEngine;

public class IntroductionNextStepIndicatorView : WidgetWithContent
{
    private IntroductionData.Step _currentStep;

    private void Awake()
    {
        GetComponentInParent<IntroductionDataContainer>().OnStepChanged.Subscribe(step => _currentStep = step)
                                                          .AddTo(gameObject);

        TextTyper textTyper = GetComponentInChildren<TextTyper>(true);
        textTyper.OnStartTyping.Subscribe(_ => OnStartTyping())
                 .AddTo(gameObject);
        textTyper.OnPageTyped.Subscribe(_ => OnPageTyped())
                 .AddTo(gameObject);
    }
    
    private void OnStartTyping()
    {
        Show(false);
    }

    private void OnPageTyped()
    {
        // This reacts per page rather than per full text, and it uses the step cached from the
        // last OnStepChanged value.
        Show(_currentStep.AutoNextStep);
    }
}
