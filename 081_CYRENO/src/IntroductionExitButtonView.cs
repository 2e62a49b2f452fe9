/*
 * Shows or hides the exit button's content using only the first value the parent introduction
 * container emits on introduction start; Take(1) ignores later values, and the subscription ends
 * with the GameObject.
 */
using System;
using UniRx;
using UnityEngine;

public class IntroductionExitButtonView : UITools.WidgetWithContent
{
    private void Awake()
    {
        GetComponentInParent<IntroductionDataContainer>().OnIntroductionStarted
                                                          .Take(1)
                                                          .Subscribe(Show)
                                                          .AddTo(gameObject);
    }
}
