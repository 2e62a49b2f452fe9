/*
 * Shows its content only while the parent container holds a non-null sentence.
 */
using UITools;
using UniRx;

public class ExempleSentenceRelatedDisplayer : WidgetWithContent
{
    private void Start()
    {
        GetComponentInParent<ExempleSentenceDataContainer>().Property
            .Subscribe(s => Show(s != null))
            .AddTo(gameObject);
    }
}
