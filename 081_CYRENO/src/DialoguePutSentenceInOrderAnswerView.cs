/*
 * Shows the put-sentence-in-order answer panel 200 ms after the last text of a dialogue is fully
 * typed, but only when the dialogue's answer type matches the configured block type. It stores the
 * first answer in the answer data container, turns its text into a JapaneseSentence (cached per
 * GameText) and initialises the block data from it. Hiding deactivates the object and clears
 * _previousText. OnDisable marks a refresh, so blocks are rebuilt on the next show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogue;
using TextTools;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(DialogueAnswerDataContainer))]
public class DialoguePutSentenceInOrderAnswerView : MonoBehaviour, ISentenceAudio
{
    private const int DelayMSBeforeShowingAnswer = 200;

    [Header("Parasite blocks")]
    [SerializeField] private int _maxParasiteBlocks = 3;

    [SerializeField] private TextTyper _dialogueTyper = null;
    [SerializeField] private AnswerType _sentenceByBlockType = null;
    [SerializeField] private AnswerByBlocksDataContainer _putSentenceInOrderData = null;
    [SerializeField] private WordsSavedDataHolder _wordSaveData = null;
    
    private DialogueAnswerDataContainer _answerData;
    private DialogueDataContainer _dialogueData;
    private GameText _previousText;
    private GameTextDataContainer _gameTextData;
    private GameText _answerText;
    /// <summary>
    /// Set whenever the object is disabled, forcing the blocks to be rebuilt even when the same
    /// text is shown again.
    /// </summary>
    private bool _needRefresh;
    
    /// <summary>
    /// Keeps each answer's split sentence, so showing the same answer again does not split it
    /// again.
    /// </summary>
    private readonly Dictionary<GameText, JapaneseSentence> _sentenceCache = new();
    
    public IPlayableAudio SentenceAudio => _answerText;

    #region Unity Event Functions
    
    private void Awake()
    {
        _dialogueData = GetComponentInParent<DialogueDataContainer>();
        _answerData = GetComponent<DialogueAnswerDataContainer>();
        _gameTextData = GetComponentInParent<GameTextDataContainer>();
    }

    private void Start()
    {
        _dialogueTyper
            .OnStartTyping
            .Subscribe(_ =>
            {
                if (_gameTextData.Value != _previousText)
                {
                    Hide();
                }
            }).AddTo(gameObject);
        
        // The delay postpones showing the panel by DelayMSBeforeShowingAnswer after typing ends.
        _dialogueTyper
            .OnFullTextTyped
            .Delay(TimeSpan.FromMilliseconds(DelayMSBeforeShowingAnswer))
            .Subscribe(_ =>
            {
                GameText currentText = _gameTextData.Value;
                if (_dialogueData.IsCurrentTextLastForThisDialogue)
                {
                    // True when this same text had already completed typing before, for example
                    // when it is retyped.
                    OnDialogueTyped(currentText == _previousText);
                }

                _previousText = currentText;
            });
        
        Hide();
    }
    
    #endregion

    private void OnDialogueTyped(bool initAlreadyDone)
    {
        InitView(_dialogueData.CurrentDialogue.Value, initAlreadyDone);
    }
    
    /// <summary>
    /// Clearing _previousText makes the next completion count as new text, so the blocks are
    /// reinitialised.
    /// </summary>
    private void Hide()
    {
        gameObject.SetActive(false);
        _previousText = null;
    }
    
    #region Init

    private void InitView(DialogueNodeData dialogue, bool initAlreadyDone)
    {
        if (dialogue == null || dialogue.AnswerType != _sentenceByBlockType)
            return;
        if (dialogue.NAnswers == 0)
            return;

        var answer = dialogue.GetAnswers().First();
        gameObject.SetActive(true);
        
        _answerData.SetValue(answer);
        _answerText = answer.GetGameText();
        JapaneseSentence sentence = GetJapaneseSentence(_answerText);

        // Rebuilds the blocks for a new text, for a finished arrangement where every block is
        // already in the result, or after the panel was disabled. Otherwise the player's current
        // arrangement is kept.
        if (!initAlreadyDone || _putSentenceInOrderData.AreAllBlocksInResult() || _needRefresh)
        {
            _putSentenceInOrderData.Init(sentence);
            _needRefresh = false;
        }
    }

    #endregion

    private void OnDisable()
    {
        _needRefresh = true;
    }

    #region Utility

    /// <summary>
    /// Returns the cached sentence when present, otherwise builds it and stores it under
    /// answerText.
    /// </summary>
    private JapaneseSentence GetJapaneseSentence(GameText answerText)
    {
        if (_sentenceCache.TryGetValue(answerText, out var cachedSentence))
        {
            return cachedSentence;
        }
        
        var sentence = _answerText.GetSentenceByBlock();
        _sentenceCache[answerText] = sentence;
        
        return sentence;
    }
    
    #endregion
}
