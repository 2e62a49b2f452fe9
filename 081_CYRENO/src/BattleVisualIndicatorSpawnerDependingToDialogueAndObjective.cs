/*
 * Spawns a battle indicator only when the dialogue now chosen from quest objectives contains the
 * node that the sibling TriggerAfterDialogue waits for. Awake caches that node and the selector.
 * It then calls TryToShowIndicator again each time the quest save data reports a completed
 * objective.
 */
using Ralvizo.Dialogue;
using Ralvizo.Quests;
using Ralvizo.RPG2D;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TriggerAfterDialogue))]
[RequireComponent(typeof(DialogueBasedOnQuestObjectiveSelector))]
public class BattleVisualIndicatorSpawnerDependingToDialogueAndObjective : BattleVisualIndicatorSpawner
{
    [SerializeField] private QuestSaveDataHolder _questSaveData;

    private DialogueNodeData _dialogueNodeTrigger;
    private DialogueBasedOnQuestObjectiveSelector _dialogueSelector;

    protected override void Awake()
    {
        base.Awake();

        _dialogueNodeTrigger = GetComponent<TriggerAfterDialogue>().DialogueTrigger;
        _dialogueSelector = GetComponent<DialogueBasedOnQuestObjectiveSelector>();

        _questSaveData.OnObjectiveCompleted.Subscribe(_ => OnObjectiveCompleted()).AddTo(gameObject);
    }

    private void OnObjectiveCompleted()
    {
        TryToShowIndicator();
    }

    protected override bool CanDisplayIndicator()
    {
        // Evaluated afresh on each call, so the result follows whichever dialogue the selector
        // returns at that moment.
        return _dialogueSelector.GetDialogue().ContainsNode(_dialogueNodeTrigger);
    }
}
