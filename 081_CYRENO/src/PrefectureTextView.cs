/*
 * Shows the name of the prefecture held by the nearest PrefectureDataContainer on this object or
 * its parents. The inspector flags choose the index, style and script.
 */
using TextTools;
using UniRx;
using UnityEngine;

internal sealed class PrefectureTextView : BasicText
{
    [SerializeField] private bool _withIndex;
    [SerializeField] private bool _withoutStyle;
    [SerializeField] private bool _inKanji;


    private void Start()
    {
        // The container must exist on this object or an ancestor by Start. Otherwise the lookup
        // returns null and reading Property throws.
        GetComponentInParent<PrefectureDataContainer>().Property.Subscribe(OnCurrentPrefectureChanged)
            .AddTo(gameObject);
    }

    private void OnCurrentPrefectureChanged(PrefectureData prefecture)
    {
        if (prefecture == null)
        {
            SetText("");
            return;
        }
        SetText(prefecture.GetPrefectureNameText(_withIndex, _withoutStyle, _inKanji));
    }
}
