/*
 * Shows the indicator when the dialogue currently chosen from quest objectives contains the node
 * that triggers the battle. The check runs at startup and again after each completed quest
 * objective.
 */
using UnityEngine;
using UniRx;

using Dialogue;
using Quests;
using RPG2D;

[RequireComponent(typeof(TriggerAfterDialogue))]
[RequireComponent(typeof(DialogueBasedOnQuestObjectiveSelector))]
public class BattleVisualIndicatorSpawnerDependingToDialogueAndObjective : BattleVisualIndicatorSpawner
{
    [SerializeField]
    private QuestSaveDataHolder _questSaveData;

    private DialogueNodeData _dialogueNodeTrigger;
    private DialogueBasedOnQuestObjectiveSelector _dialogueSelector;

    protected override void Awake()
    {
        base.Awake();

        _dialogueNodeTrigger = GetComponent<TriggerAfterDialogue>().DialogueTrigger;
        _dialogueSelector = GetComponent<DialogueBasedOnQuestObjectiveSelector>();

        _questSaveData.OnObjectiveCompleted
            .Subscribe(_ => OnObjectiveCompleted())
            .AddTo(gameObject);
    }

    private void OnObjectiveCompleted()
    {
        TryToShowIndicator();
    }

    protected override bool CanDisplayIndicator()
    {
        // This check can only add the indicator. It is removed only through the base class when
        // the battle is won.
        return _dialogueSelector.GetDialogue().ContainsNode(_dialogueNodeTrigger);
    }
}
