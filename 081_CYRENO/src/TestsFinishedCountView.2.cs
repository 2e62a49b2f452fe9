/*
 * Shows the finished smart and focus test counts as "<smart label>: 4 | <focus label>: 2", built
 * once on each enable.
 */
using Tools;
using TextTools;
using UnityEngine;

public class TestsFinishedCountView : BasicText
{
    [SerializeField]
    private GameText _smartTestText;
    [SerializeField]
    private GameText _focusTestText;
    [SerializeField]
    private SmartTestSavedDataHolder _smartTestSavedData;
    [SerializeField]
    private FocusTestSavedDataHolder _focusTestSavedData;

    private void OnEnable()
    {
        // The text is not refreshed while the component stays enabled; new counts appear on the
        // next enable.
        SetText(GetText());
    }

    private string GetText()
    {
        return $"{GetSmartTestText()} | {GetFocusTestText()}";
    }

    private string GetSmartTestText()
    {
        return Format(_smartTestText, _smartTestSavedData.SmartTestCount);
    }

    private string GetFocusTestText()
    {
        return Format(_focusTestText, _focusTestSavedData.TotalFocusTestCount);
    }

    /// <summary>
    /// The GameText fields are passed here through their conversion to string.
    /// </summary>
    private string Format(string text, int count)
    {
        return $"{text}: {count}";
    }
}
