/*
 * Shows or hides this widget's content with each value the parent introduction container reports
 * on introduction finished, and starts hidden.
 */
using UniRx;
using UnityEngine;

public class IntroductionEndingLayoutView : UITools.WidgetWithContent
{
    private IntroductionDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<IntroductionDataContainer>();
        _data.OnIntroductionFinished.Subscribe(Show).AddTo(gameObject);
        Show(false);
    }
}
