/*
 * Shows the element's block text and rewrites it each time the block changes; a null block clears
 * the text.
 */
using System;
using UniRx;
using UnityEngine;

public class AnswerByBlockElementTextView : TextTools.BasicText
{
    [SerializeField] private Tools.TextFormatter _textFormater;
    [SerializeField] private bool _withFurigana;
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;
    [SerializeField] private bool _withColor = true;

    private AnswerByBlockElementDataContainer _data;
    protected override void Awake()
    {
        base.Awake();
        _data = GetComponentInParent<AnswerByBlockElementDataContainer>();

        _data.Block.Subscribe(OnBlockValueChanged).AddTo(gameObject);
    }

    private void OnBlockValueChanged(JapaneseSentenceBlock block)
    {
        if (block == null)
        {
            SetText("");
            return;
        }

        // Only the furigana and colour switches come from serialized fields; the other arguments
        // are fixed.
        string form = _textFormater.ProcessString(block.ToDisplayString(_dictionaries, _withFurigana, null, true, _withColor));
        SetText(form);
    }
}
