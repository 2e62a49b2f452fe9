/*
 * Shows the back button only while the current introduction step allows going back.
 */
using TextTools;
using UniRx;
using UITools;
using UnityEngine;

public class IntroductionBackButtonView : WidgetWithContent
{
    [SerializeField] private TextTyper _textTyper;

    private IntroductionDataContainer _introductionData;

    private void Awake()
    {
        _introductionData = GetComponentInParent<IntroductionDataContainer>();
        // The property pattern is false for a null step, so the button is hidden in that case.
        _introductionData.OnStepChanged.Subscribe(step => Show(step is { CanGoBack: true })).AddTo(gameObject);
    }
}
