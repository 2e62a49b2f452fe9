/*
 * Shows its content only while the parent data container holds a sentence.
 */
using UITools;
using UniRx;

public class ExempleSentenceRelatedDisplayer : WidgetWithContent
{
    void Start()
    {
        GetComponentInParent<ExempleSentenceDataContainer>()
            .Property
            .Subscribe(s => Show(s != null))
            .AddTo(gameObject);
    }
}
