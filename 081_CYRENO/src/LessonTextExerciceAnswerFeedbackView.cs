/*
 * Forwards each answer from the sibling text validator to the virtual keyboard as correct or wrong
 * feedback. The subscription is rebuilt on each enable and dropped on disable.
 */
using InputSystemTools.VirtualKeyboards;
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(LessonTextExerciceAnswerValidator))]
public class LessonTextExerciceAnswerFeedbackView : MonoBehaviour
{
    [SerializeField]
    VirtualKeyboardInputData _virtualKeyboard;

    CompositeDisposable _disposable = new CompositeDisposable();

    void OnEnable()
    {
        // Disposes any leftover subscription first, so enabling twice never double-subscribes.
        _disposable?.Dispose();
        _disposable = new CompositeDisposable();
        // Frame throttling delivers only the last answer after a quiet Update frame, so several
        // answers in one frame give a single notification, one frame late.
        GetComponent<LessonTextExerciceAnswerValidator>().OnAnswerGiven
            .ThrottleFrame(1, FrameCountType.Update)
            .Subscribe(OnAnswerGiven)
            .AddTo(_disposable);
    }

    void OnDisable()
    {
        _disposable?.Dispose();
        // Set to null so the next OnEnable's dispose call is skipped.
        _disposable = null;
    }

    void OnAnswerGiven(LessonTextExerciceAnswerValidator.AnswerData answerData)
    {
        if(answerData.IsCorrect)
        {
            _virtualKeyboard.NotifyCorrectAnswer(answerData.CorrectAnswer);
            return;
        }
        _virtualKeyboard.NotifyWrongAnswer(answerData.Answer, answerData.CorrectAnswer);
    }
}
