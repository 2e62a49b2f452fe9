/*
 * A cheat button that appears while the on-screen keyboard answer view is open and, when clicked,
 * makes that view accept the correct input for its current answer. It hides again when the view
 * closes, when it is disabled, or after a click.
 */
using Dialogue;
using UITools;
using UniRx;
using UnityEngine;

internal sealed class DialogueOnScreenKeyboardCheatButton : BasicButton
{
    private DialogueOnScreenKeyboardAnswerView _view;
    private DialogueDataContainer _data;
    private DialogueAnswer _currentAnswer;

    protected override void Start()
    {
        base.Start();

        _view = GetComponentInParent<DialogueOnScreenKeyboardAnswerView>();
        _data = GetComponentInParent<DialogueDataContainer>();

        _view
            .OnOpened
            .Subscribe(answer =>
            {
                Show(true);
                
                // The answer from the open event is kept so the click can pass it back to the
                // view.
                _currentAnswer = answer;
            })
            .AddTo(gameObject);

        _view
            .OnClosed
            .Subscribe(_ =>
                Show(false))
            .AddTo(gameObject);
        
        Show(false);
    }

    private void OnDisable()
    {
        Show(false);
    }

    protected override void ClickAction()
    {
        _view.ForceCorrectInputForCurrentDialogue(_currentAnswer);
        Show(false);
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
