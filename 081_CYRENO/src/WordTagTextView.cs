/*
 * Shows the Text of the tag held by the nearest parent WordTagDataContainer, or an empty string
 * when that tag is null.
 */
using TextTools;
using UniRx;
using UnityEngine;


public class WordTagTextView : BasicText
{
    private void Start()
    {
        GetComponentInParent<WordTagDataContainer>().Property
            .Subscribe(OnTagChanged)
            .AddTo(gameObject);
    }

    private void OnTagChanged(WordTagData tag)
    {
        SetText(tag == null ? "" : tag.Text);
    }
}
