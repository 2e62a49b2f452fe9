/*
 * Checks text answers. On each keyboard submit it cleans the input to the character limit, writes
 * it back without resubmitting, and sets it as the answer on the parent container's current
 * exercise. It then publishes the result, the given answer and the expected answer to subscribers.
 */
using InputSystemTools.VirtualKeyboards;
using System;
using UniRx;
using UnityEngine;

public class LessonTextExerciceAnswerValidator : MonoBehaviour
{
    [SerializeField]
    VirtualKeyboardInputData _virtualKeyboard;
    
    readonly Subject<AnswerData> _onAnswerGiven = new Subject<AnswerData>();
    public IObservable<AnswerData> OnAnswerGiven => _onAnswerGiven;

    readonly SerialDisposable _disposable = new SerialDisposable();

    LessonDataContainer _wordLessonData;

    void Awake()
    {
        _wordLessonData = GetComponentInParent<LessonDataContainer>();
        // Tied to the GameObject so the keyboard subscription is disposed when the object is
        // destroyed.
        _disposable.AddTo(gameObject);
    }

    void OnEnable()
    {
        // Assigning a new subscription disposes the previous one, so the keyboard is observed at
        // most once.
        _disposable.Disposable = _virtualKeyboard.OnInputSubmit.Subscribe(OnInputValidated);
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    void OnInputValidated(string input)
    {
        input = TestInputValidationUtils.InputSafePostProcess(input, _virtualKeyboard.CharLimit.Value);
        // Writing the cleaned text back does not submit again.
        _virtualKeyboard.SetValue(input, false, false);

        // The cast requires the current exercise to be text-answer based; any other exercise type
        // throws here.
        TextAnswerBasedExercice exercice = (TextAnswerBasedExercice)_wordLessonData.CurrentExercice.Value;
        bool isCorrect = exercice.SetAnswer(input);
        // The correct answer is read after SetAnswer, and subscribers receive it with the cleaned
        // input.
        _onAnswerGiven.OnNext(new AnswerData(isCorrect, input, exercice.GetCorrectAnswer()));
    }

    public record AnswerData(bool IsCorrect, string Answer, string CorrectAnswer);
}
