/*
 * Binds individual UI toggles to player options. Each toggle reads its on state from one reactive
 * property on GameOptions.Instance through EnableProperty, or from TutorialOptions.Instance for
 * the tutorial switch. SetEnabled writes the player's choice back to that same option. Two toggles
 * instead each stand for one number in a shared numeric option and behave like radio buttons over
 * it.
 */
using UITools;
using Tools;
using UniRx;
using UnityEngine;

public class FullKanaKeyboardForTestOptionToggle : ReactiveToggle
{
    /// <summary>
    /// The toggle's displayed state follows this option property directly, so a change made
    /// anywhere else also shows here.
    /// </summary>
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.FullKanaKeyboardForTest.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.FullKanaKeyboardForTest.Value = isEnabled;
    }
}

internal sealed class HideInputCharacterNumberClueOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.HideNumberOfCharactersInputClue.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.HideNumberOfCharactersInputClue.Value = isEnabled;
    }
}

public class HideRomajiOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.HideRomajiIndicationsForKana.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.HideRomajiIndicationsForKana.Value = isEnabled;
    }
}

internal sealed class KanaKeyboardSoundOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.KanaSoundKeyboardEnable.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.KanaSoundKeyboardEnable.Value = isEnabled;
    }
}

internal sealed class LearnTooMuchWarningOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.DisplayLearntTooMuchWarning.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.DisplayLearntTooMuchWarning.Value = isEnabled;
    }
}

internal sealed class ManualValidationForSentenceBlocksOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.ManualValidationForSentenceBlock.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.ManualValidationForSentenceBlock.Value = isEnabled;
    }
}

internal sealed class RemoveBattleTimerOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.RemoveTimerFromBattles.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.RemoveTimerFromBattles.Value = isEnabled;
    }
}

internal sealed class SentenceByBlockElementAudioOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.AudioWithSentenceByBlocks.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.AudioWithSentenceByBlocks.Value = isEnabled;
    }
}

internal sealed class ShowDialogueSentenceOrderFeedbackOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.ShowWrongSentenceBlockPosition.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.ShowWrongSentenceBlockPosition.Value = isEnabled;
    }
}

public class SkipProperNounsInLessonOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.SkipProperNounInLessons.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.SkipProperNounInLessons.Value = isEnabled;
    }
}

/// <summary>
/// One of a group of toggles, each carrying a question count. It shows as on only while
/// GameOptions.TestQuestionNumber equals its _value.
/// </summary>
internal sealed class SmartTestWordMaxToggle : ReactiveToggle
{
    [SerializeField] private int _value;
    [SerializeField] private TMPro.TMP_Text _text;

    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.TestQuestionNumber.Property.Select(count => count == _value).ToReactiveProperty();

    private void Start()
    {
        // Labels the toggle with the number it selects.
        _text.text = _value.ToString();
    }

    protected override void SetEnabled(bool isEnabled)
    {
        // Switching off changes nothing. With toggles for 10 and 20, switching on the 20 toggle
        // sets the option to 20 and the 10 toggle then reads false.
        if (isEnabled)
            GameOptions.Instance.TestQuestionNumber.Value = _value;
    }
}

internal sealed class TestSkipShowCorrectAnswerToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.SkipShowCorrectAnswerInTest.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.SkipShowCorrectAnswerInTest.Value = isEnabled;
    }
}

/// <summary>
/// Works on TutorialOptions.Instance.Enable rather than on GameOptions.
/// </summary>
internal sealed class TutorialEnableToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        Tutorial.TutorialOptions.Instance.Enable.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        Tutorial.TutorialOptions.Instance.Enable.Value = isEnabled;
    }
}

internal sealed class WordTooltipOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.WordTooltip.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.WordTooltip.Value = isEnabled;
    }
}

/// <summary>
/// Uses the same radio-style pattern as SmartTestWordMaxToggle, applied to
/// GameOptions.NumberOfReviewPerDay.
/// </summary>
internal sealed class WordsToReviewPerDayToggle : ReactiveToggle
{
    [SerializeField] private int _value;
    [SerializeField] private TMPro.TMP_Text _text;

    public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        GameOptions.Instance.NumberOfReviewPerDay.Property.Select(count => count == _value).ToReactiveProperty();

    private void Start()
    {
        // Shows the review count that this toggle selects.
        _text.text = _value.ToString();
    }

    protected override void SetEnabled(bool isEnabled)
    {
        // Switching off is ignored, so this toggle never clears the daily review count; only
        // switching on a toggle with another value changes it.
        if (isEnabled)
            GameOptions.Instance.NumberOfReviewPerDay.Value = _value;
    }
}
