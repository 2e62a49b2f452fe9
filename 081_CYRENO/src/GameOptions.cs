/*
 * Holds the player options as a lazily created singleton. Each setting is a BoolOption or
 * IntOption field built from a string identifier and a default value.
 */
using Japanese;
using Localization;
using Popups;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GameOptions
{
    private static GameOptions _instance;
    /// <summary>
    /// The instance is created on first access to Instance and reused afterwards.
    /// </summary>
    public static GameOptions Instance => _instance ?? (_instance = new GameOptions());

	/// <summary>
	/// Field names and their identifier strings do not always match; SkipShowCorrectAnswerInTest,
	/// for example, uses skipAutoSmartTest. Neither can be inferred from the other.
	/// </summary>
	public readonly BoolOption KanaSoundKeyboardEnable = new BoolOption("keyboardKanaSoundOption", true);

    public readonly BoolOption SkipShowCorrectAnswerInTest = new BoolOption("skipAutoSmartTest", false);

    public readonly BoolOption WordTooltip = new BoolOption("wordTooltipOption", true);

    /// <summary>
    /// Defaults are 10 test questions here and 20 reviews per day below.
    /// </summary>
    public readonly IntOption TestQuestionNumber = new IntOption("smartTestLimit", 10);

    public readonly IntOption NumberOfReviewPerDay = new IntOption("numberOfReviewPerDay", 20);

    public readonly BoolOption AudioWithSentenceByBlocks = new BoolOption("audioSentenceByBlock", true);

    public readonly BoolOption FullKanaKeyboardForTest = new BoolOption("fullKanaKeyboardForTests", false);

    public readonly BoolOption DisplayLearntTooMuchWarning = new BoolOption("learnWarning", true);

    public readonly BoolOption RemoveTimerFromBattles = new BoolOption("noTimerForBattle", false);

    public readonly BoolOption HideRomajiIndicationsForKana = new BoolOption("noRomajiAtAll", false);

    /// <summary>
    /// Auto-selecting the test input field defaults to on for standalone and WebGL builds and to
    /// off everywhere else.
    /// </summary>
    private static readonly bool AutoSelectInputFieldForTestsDefault = (Utils.IsStandalone() || Utils.IsWebGL()) ? true : false;
    public readonly BoolOption AutoSelectInputFieldForTests = new BoolOption("autoSelectInputFieldTest", AutoSelectInputFieldForTestsDefault);

    public readonly BoolOption DisableDialogueVoiceAutoPlaying = new BoolOption("disableDialogueAutoPlay", false);

    public readonly BoolOption HideNumberOfCharactersInputClue = new BoolOption("characterInputNumberClue", false);

    public readonly BoolOption ManualValidationForSentenceBlock = new BoolOption("manualValidationSentenceBlock", false);

    public readonly BoolOption DontKnowButtonDuringTests = new BoolOption("dontKnowButtonDisplay", true);

    public readonly BoolOption ShowWrongSentenceBlockPosition = new BoolOption("wrongPositionSentenceDialogue", true);

    public readonly BoolOption SkipProperNounInLessons = new BoolOption("skipProperNounsInLesson", false);

    public readonly BoolOption SkipLessons = new BoolOption("skipCompletelyLessons", false);

    public GameOptions()
    {
    }
}
