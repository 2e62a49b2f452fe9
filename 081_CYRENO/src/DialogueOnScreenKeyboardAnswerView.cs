/*
 * Opens the shared on-screen virtual keyboard when the dialogue typer finishes the last text of a
 * dialogue, using the keyboard settings configured for that dialogue's answer type. Each
 * submission is trimmed and compared with every answer's text. A match plays the correct sound,
 * moves the dialogue to that answer's next node and asks the keyboard to close. A miss plays the
 * wrong sound and shakes the view. Closing the keyboard in any other way switches to the default
 * answer's secondary dialogue and raises OnClosed. Keyboard subscriptions live in one
 * CompositeDisposable that is replaced on each Show.
 */
using System;
using System.Linq;
using Dialogue;
using InputSystemTools;
using InputSystemTools.VirtualKeyboards;
using Japanese;
using Japanese.VirtualKeyboards;
using TextTools;
using Tools;
using Tools.Interfaces;
using UITools.Animation;
using UniRx;
using UnityEngine;

internal sealed class DialogueOnScreenKeyboardAnswerView : MonoBehaviour
{
    [SerializeField] private char _wrongChar = 'X';
    /// <summary>
    /// Maps answer types to a keyboard mode and a mode-switch flag. InitView uses the first entry
    /// whose AnswerType matches, and a dialogue with no matching entry gets no keyboard.
    /// </summary>
    [SerializeField] private KeyboardModeWithAnswerType[] _modes = null;
    [SerializeField] private TextTyper _dialogueTyper = null;

    [Header("Answer Feedback")] 
    [SerializeField] private AudioSource _audioSource = null;
    [SerializeField] private GameSound _correctSound = null;
    [SerializeField] private GameSound _wrongSound = null;
    [SerializeField] private ShakingAnimator _shakeAnimation = null;
    [SerializeField] private GameColor _wrongTextColor = null;
    
    /// <summary>
    /// Emits the default (first) answer each time the keyboard is opened.
    /// </summary>
    private readonly Subject<DialogueAnswer> _onKeyboardDisplayed = new();
    private readonly Subject<Unit> _onKeyboardClosed = new();
    
    private DialogueDataContainer _dialogueData = null;
    private GameTextDataContainer _gameTextData = null;
    /// <summary>
    /// Text whose typing last completed, so that restarting the typing of that same text does not
    /// hide the keyboard.
    /// </summary>
    private GameText _previousText = null;

    public IObservable<DialogueAnswer> OnOpened => _onKeyboardDisplayed;
    public IObservable<Unit> OnClosed => _onKeyboardClosed;
    
    /// <summary>
    /// Holds the OnClose and OnSubmit subscriptions for the currently open keyboard, or null when
    /// none is open.
    /// </summary>
    private CompositeDisposable _onScreenKeyboardDisposable = null;
    
    #region Unity Event Functions

    private void Awake()
    {
        // Both containers are resolved here so the Start subscriptions can read them.
        _dialogueData = GetComponentInParent<DialogueDataContainer>();
        _gameTextData = GetComponentInParent<GameTextDataContainer>();
    }

    private void Start()
    {
        // Hides only when a different text starts typing; retyping the text already completed
        // keeps the keyboard open.
        _dialogueTyper
            .OnStartTyping
            .Subscribe(_ =>
            {
                if (_gameTextData.Value != _previousText)
                {
                    Hide();
                }
            }).AddTo(gameObject);
        
        // _previousText is updated on every completion, but the keyboard opens only for the
        // dialogue's last text.
        _dialogueTyper
            .OnFullTextTyped
            .Subscribe(_ =>
            {
                GameText currentText = _gameTextData.Value;
                if (_dialogueData.IsCurrentTextLastForThisDialogue)
                {
                    OnDialogueTyped();
                }

                _previousText = currentText;
            });
        
        // Starts with the keyboard closed.
        Hide();
    }

    #endregion
    
    private void OnDialogueTyped()
    {
        InitView(_dialogueData.CurrentDialogue.Value);
    }
    
    private void Hide()
    {
        SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.Close();
    }
    
    private void Show(KeyboardModeWithAnswerType mode, DialogueAnswer[] answers)
    {
        // The first answer is the default. For answers "ねこ" and "いぬです", maxLength is 4. With
        // exactly one answer the keyboard opens read-only.
        var defaultAnswer = answers.First();
        var firstAnswerText = defaultAnswer.GetGameText().ToString();
        int maxLength = answers.Max(a => a.GetGameText().ToString().Length);
        bool readOnly = answers.Length == 1;

        SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.Open("", mode.KeyboardMode, maxLength, mode.AllowModeSwitch, readOnly );
        // The first character of the first answer decides whether the kana keyboard starts in
        // hiragana or katakana.
        KanaModeInitialization(SingletonFromAsset<OnScreenVirtualKeyboard>.Instance, firstAnswerText[0].IsHiragana(), firstAnswerText[0].IsKatakana());
        
        _onKeyboardDisplayed.OnNext(defaultAnswer);
        
        // Drops the previous keyboard subscriptions so that opening again does not handle
        // submissions or closing twice.
        _onScreenKeyboardDisposable?.Dispose();
        _onScreenKeyboardDisposable = new CompositeDisposable();
        // Take(1) reacts to a single close event only.
        SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.OnClose
            .Take(1)
            .Subscribe(_ =>
            {
                OnVirtualKeyboardClosed(defaultAnswer);
            }).AddTo(_onScreenKeyboardDisposable);
        SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.OnSubmit
            .Subscribe(input =>
            {
                OnVirtualKeyboardInput(input, answers, defaultAnswer);
            }).AddTo(_onScreenKeyboardDisposable);
    }
    
    /// <summary>
    /// Does nothing for non-kana answers, or when the keyboard has no kana reference holder
    /// component.
    /// </summary>
    private void KanaModeInitialization(OnScreenVirtualKeyboard virtualKeyboard, bool isHiragana, bool isKatakana)
    {
        //Don't need to change the kana keyboard mode if it's not a specific kana answer.
        if (!isHiragana && !isKatakana)
            return;

        if (virtualKeyboard.TryGetComponent(out VirtualKeyboardKanaDataContainerReferenceHolder referenceHolder))
        {
            referenceHolder.Container.SetIsKatakana(isKatakana);
        }
    }
    
    /// <summary>
    /// Runs when the keyboard closes without a correct answer, because the correct path disposes
    /// this subscription first.
    /// </summary>
    private void OnVirtualKeyboardClosed(DialogueAnswer answer)
    {
        _onScreenKeyboardDisposable?.Dispose();
        _onScreenKeyboardDisposable = null;
        _dialogueData.SetDialogue(answer.GetSecondaryDialogue());
        _onKeyboardClosed.OnNext(Unit.Default);
    }

    private void OnVirtualKeyboardInput(string input, DialogueAnswer[] answers, DialogueAnswer defaultAnswer)
    {
        input = input.Trim();
        // The first answer whose text equals the trimmed input wins, so surrounding spaces never
        // cause a miss.
        var answer = answers.FirstOrDefault(a => a.GetGameText() == input);
        
        bool isGoodAnswer = answer != null;
        _audioSource.PlayGameSound(isGoodAnswer ? _correctSound : _wrongSound);
        if (isGoodAnswer)
        {
            // Disposing before AskToClose removes the OnClose handler, so the secondary dialogue
            // does not overwrite the next dialogue set here.
            _onScreenKeyboardDisposable?.Dispose();
            _onScreenKeyboardDisposable = null;
            _dialogueData.SetDialogue(answer.GetNextDialogue(DialogueAnswerStatus.Default));
            SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.AskToClose();
        }
        else
        {
            OnVirtualKeyboardWrongInput(input, defaultAnswer.GetGameText(), answers);
        }
    }

    /// <summary>
    /// The view shakes on every wrong input. The keyboard is told the correct text only for a
    /// single answer, where correctAnswer is unambiguous.
    /// </summary>
    private void OnVirtualKeyboardWrongInput(string input, string correctAnswer, DialogueAnswer[] answers)
    {
        _shakeAnimation.Animate();
        if (answers.Length > 1)
            return;
        SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.VirtualKeyboard.NotifyWrongAnswer(input, correctAnswer);
    }

    #region Debug 

    /// <summary>
    /// Uses the answer's own text as input and a one-element array, so the input always matches and
    /// goes down the correct-answer path.
    /// </summary>
    public void ForceCorrectInputForCurrentDialogue(DialogueAnswer answer)
    {
        OnVirtualKeyboardInput(answer.GetGameText(), new[]{answer}, answer);
    }

    #endregion

    #region Init

    private void InitView(DialogueNodeData dialogue)
    {
        // Returns early on a missing dialogue, on no answers (which also keeps First in Show from
        // throwing) and on an answer type with no configured mode.
        if (dialogue == null || dialogue.NAnswers == 0)
            return;
        var mode = _modes.FirstOrDefault(m => m.AnswerType == dialogue.AnswerType);
        if (mode == null)
            return;
        
        Show(mode, dialogue.GetAnswers());
    }

    [Serializable]
    private class KeyboardModeWithAnswerType
    {
        public AnswerType AnswerType;
        public KeyboardMode KeyboardMode;
        public bool AllowModeSwitch;
    }

    #endregion

}
