/*
 * Shows the current prefecture's name from the shared prefecture holder and updates on every
 * change. It can optionally hide fake prefectures.
 */
using TextTools;
using UniRx;
using UnityEngine;

internal sealed class CurrentPrefectureTextView : BasicText
{
    [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;
    [SerializeField] private bool _dontShowIfFake;


    private void Start()
    {
        _currentPrefecture.Property
            .Subscribe(OnCurrentPrefectureChanged)
            .AddTo(gameObject);
    }

    private void OnCurrentPrefectureChanged(PrefectureData prefecture)
    {
        // With _dontShowIfFake set, a fake prefecture is treated like no prefecture at all and
        // blanks the text.
        if (prefecture == null || (_dontShowIfFake && prefecture.IsFakePrefecture))
        {
            SetText("");
            return;
        }
        SetText(prefecture.GetPrefectureNameText(false, true, true));
    }
}
