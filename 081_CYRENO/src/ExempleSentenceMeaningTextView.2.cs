/*
 * Shows the meaning of the sentence held by the parent container and refreshes it on each change,
 * blanking the text when the value is null.
 */
using TextTools;
using UniRx;

public class ExempleSentenceMeaningTextView : BasicText
{
    void Start()
    {
        GetComponentInParent<ExempleSentenceDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(ExempleSentence sentence)
    {
        if (sentence == null)
        {
            SetText("");
            return;
        }

        SetText(sentence.Meaning);
    }
}
