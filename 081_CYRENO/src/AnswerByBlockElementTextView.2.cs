/*
 * Shows the text of the element's block, built with the inspector's furigana and color flags and
 * then run through the formatter, and clears the text when the block is null.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

public class AnswerByBlockElementTextView : BasicText
{

    [SerializeField] bool _withColor = true;
    [SerializeField] TextFormatter _textFormater;
    [SerializeField] bool _withFurigana;
    [SerializeField] JapaneseWordsDictionaries _dictionaries;

    AnswerByBlockElementDataContainer _data;


    protected override void Awake()
    {
        base.Awake();
        // Searched from this object up through its parents, and subscribed in Awake rather than
        // Start.
        _data = GetComponentInParent<AnswerByBlockElementDataContainer>();
        _data.Block
            .Subscribe(OnBlockValueChanged)
            .AddTo(gameObject);
    }

    void OnBlockValueChanged(JapaneseSentenceBlock block)
    {
        if (block == null)
        {
            SetText("");
            return;
        }
        var unformatedText = block.ToDisplayString(_dictionaries, _withFurigana, null, true, _withColor);
        var formatedText = _textFormater.ProcessString(unformatedText);
        SetText(formatedText);
    }
}
