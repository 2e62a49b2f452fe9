/*
 * Shows the meaning of the sentence in the parent data container and updates it each time the
 * container's value changes.
 */
using TextTools;
using UniRx;

public class ExempleSentenceMeaningTextView : BasicText
{
    private void Start()
    {
        // AddTo binds the subscription to this GameObject so it ends when the object is destroyed.
        GetComponentInParent<ExempleSentenceDataContainer>().Property
          .Subscribe(RefreshView)
          .AddTo(gameObject);
    }

    private void RefreshView(ExempleSentence sentence)
    {
        if (sentence == null)
        {
            // An empty container clears the text.
            SetText("");
            return;
        }

        SetText(sentence.Meaning);
    }
}
