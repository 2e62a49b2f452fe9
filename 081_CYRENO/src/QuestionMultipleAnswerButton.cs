/*
 * Multiple-choice answer button: Init fills it from one choice index and enables it, and a click
 * submits its text to the parent TestDataContainer with the flag false.
 */
using System;
using Japanese;
using TMPro;
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(GameColorApplier))]
public class QuestionMultipleAnswerButton : BasicButton
{
    [SerializeField] private TMP_Text _text;

    public string Answer { get; private set; }
    public bool HasCorrectAnswer { get; private set; }
    public IJapaneseWordWithMeaning JapaneseWord { get; private set; }

    private TestDataContainer _dataHolder;

    private void Awake()
    {
        _dataHolder = GetComponentInParent<TestDataContainer>();
        // Skipping the value already held at subscription means only answers given after Awake
        // disable the button, which Init turns back on.
        _dataHolder.LastAnswer.SkipLatestValueOnSubscribe().Subscribe(_ => Disable()).
            AddTo(gameObject);
    }

    protected override void ClickAction()
    {
        _dataHolder.AnswerCurrentQuestion(Answer, false);
    }

    public void Init(MultipleChoiceAnswer answer, int index)
    {
        Answer = answer.GetChoice(index);
        HasCorrectAnswer = answer.IsCorrect(index);
        // Warning, if other types of answers are used later, the cast fails and the word is set to null.
        JapaneseWord = (answer as MultipleChoiceAnswerWithJapaneseWords)?.GetWord(index);

        _text.text = Answer;
        base.Enable();
    }
}
