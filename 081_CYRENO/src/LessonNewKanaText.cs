/*
 * Shows the localized new-hiragana or new-katakana title for the parent's new-kana list, or empty
 * text when that list is null or empty.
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
        GetComponentInParent<LessonNewKanaDataContainer>()
            .NewKanaProperty.Subscribe(OnNewKanaDataChanged)
            .AddTo(gameObject);;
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

        // Only the first kana picks both the title and its text style, so a mixed list is titled
        // after its first entry.
        var isHiragana = newKanaList[0].IsHiragana;

        return new LocalizedString(isHiragana ? NewHiragana : NewKatakana).ToString().WithStyle(isHiragana ? TextStyle.DiaryTitle : TextStyle.ChatBoxSender);
    }
}
