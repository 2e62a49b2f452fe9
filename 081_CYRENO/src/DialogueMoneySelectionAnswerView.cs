/*
 * Shows a money-payment answer panel after the last text of a dialogue has been fully typed, and
 * hides it when a different text starts typing. Awake caches the dialogue and text containers from
 * parents and the money container from this object, and Start subscribes to the typer's events.
 * Each fully typed text records itself as the previous text, so a later typing event can tell
 * whether the same text is being replayed. The panel appears only when the current node's answer
 * type matches the serialized one and it has at least one answer.
 */
using System;
using System.Linq;
using Dialogue;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(MoneyToPayInDialogueDataContainer))]
public class DialogueMoneySelectionAnswerView : MonoBehaviour
{
    private const int DelayMSBeforeShowingAnswer = 200;

    [SerializeField] private TextTyper _dialogueTyper;
    [SerializeField] private GameObject _content;

    [SerializeField] private AnswerType _answerType;
    
    private DialogueDataContainer _dialogueData;
    private GameTextDataContainer _gameTextData;
    private MoneyToPayInDialogueDataContainer _moneyToPayData;

    private GameText _previousText;

    private void Awake()
    {
        _dialogueData = GetComponentInParent<DialogueDataContainer>();
        _gameTextData = GetComponentInParent<GameTextDataContainer>();
        _moneyToPayData = GetComponent<MoneyToPayInDialogueDataContainer>();
    }

    private void Start()
    {
        _dialogueTyper
            .OnStartTyping
            .Subscribe(_ =>
            {
                // Replaying the same text leaves the panel visible instead of hiding it.
                if (_gameTextData.Value != _previousText)
                {
                    Hide();
                }
            })
            .AddTo(gameObject);
        
        _dialogueTyper
            .OnFullTextTyped
            .Delay(TimeSpan.FromMilliseconds(DelayMSBeforeShowingAnswer))
            .Subscribe(_ =>
            {
                GameText newText = _gameTextData.Value;

                if (_dialogueData.IsCurrentTextLastForThisDialogue)
                {
                    // True when this text was already typed, which makes InitView keep the
                    // existing money data rather than re-initialising it.
                    OnDialogueTyped(newText == _previousText);
                }

                // Updated for every typed text, not only the last one, so the next comparison
                // always uses the latest text.
                _previousText = newText;
            });

        // The panel stays hidden until a qualifying last text finishes typing.
        Hide();
    }

    private void OnDialogueTyped(bool initAlreadyDone)
    {
        InitView(_dialogueData.CurrentDialogue.Value, initAlreadyDone);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void InitView(DialogueNodeData dialogue, bool initAlreadyDone)
    {   
        if (dialogue == null || dialogue.AnswerType != _answerType)
        {
            return;
        }
        
        if (dialogue.NAnswers == 0)
        {
            return;
        }

        // Only the first answer is used, even when the node has several.
        DialogueAnswer answer = dialogue.GetAnswers().First();
        gameObject.SetActive(true);

        if (!initAlreadyDone)
        {
            _moneyToPayData.Init(answer);
        }
    }
}
