/*
 * Sets a styled, localized title announcing new hiragana or new katakana for the lesson's new kana
 * list, or an empty text when the list is null or empty.
 */
using System.Collections.Generic;
using Japanese;
using Localization;
using TextTools;
using Tools;
using UniRx;

public class LessonNewKanaText : BasicText
{
    private const string NewHiragana = "Lesson/NewHiragana";
    private const string NewKatakana = "Lesson/NewKatakana";

    private void Start()
    {
        GetComponentInParent<LessonNewKanaDataContainer>().NewKanaProperty.Subscribe(OnNewKanaDataChanged)
            .AddTo(gameObject);
    }

    private void OnNewKanaDataChanged(List<Kana> newKanaList)
    {
        SetText(GetTitle(newKanaList));

    }

    private string GetTitle(List<Kana> newKanaList)
    {
        if (newKanaList.IsNullOrEmpty())
        {
            return "";
        }

        // The first kana alone chooses both the title key and the text style for the whole list.
        bool isHiragana = newKanaList[0].IsHiragana;
        return new LocalizedString(isHiragana ? NewHiragana : NewKatakana).ToString().WithStyle(isHiragana ? TextStyle.HiraganaTitle : TextStyle.KatakanaTitle);
    }
}
