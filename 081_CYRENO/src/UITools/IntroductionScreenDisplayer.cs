/*
 * Shows this widget's content only for the introduction screen types listed in _types. On each
 * step change from the parent IntroductionDataContainer, the step's ScreenType is checked for
 * membership in that list. An empty list keeps the content hidden on every step.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace UITools
{
    public class IntroductionScreenDisplayer : WidgetWithContent
    {
        [Tooltip("List of types for which the content should be seen")] [SerializeField]
        private IntroductionScreenType[] _types;

        void Awake()
        {
            var dataContainer = GetComponentInParent<IntroductionDataContainer>();
            dataContainer.OnStepChanged
                .Subscribe(step => OnScreenChanged(step.ScreenType))
                .AddTo(gameObject);
        }

        void OnScreenChanged(IntroductionScreenType screenType)
        {
            Show(ShouldBeSeen(screenType));
        }

        bool ShouldBeSeen(IntroductionScreenType screenType)
        {
            return _types.Contains(screenType);
        }
    }
}
