/*
 * On click, stores the lesson's new kana and the configured start index in the shared calligraphy
 * characters variable, then opens the calligraphy popup.
 */
using JapaneseCalligraphy;
using UIFlow;
using UITools;
using UnityEngine;

public class LessonOpenLessonKanaPopupButton : BasicButton
{
    [SerializeField]
    private UIScreen _wordCalligraphyPopup;
    [SerializeField]
    private CalligraphyCharactersReactiveVariable _characterVariable;
    [SerializeField]
    private int _startIndex;

    private LessonNewKanaDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonNewKanaDataContainer>();
    }

    protected override void ClickAction()
    {
        // Writing the value first means it is already set when Open runs.
        _characterVariable.SetValue(CalligraphyCharactersWithIndex.FromKana(_data.NewKanaProperty.Value, _startIndex));
        _wordCalligraphyPopup.Open();
    }
}
