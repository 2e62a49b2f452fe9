/*
 * Extends the lesson indicator with a dialogue condition: the indicator shows only if the selected
 * dialogue contains the node set on the sibling TriggerAfterDialogue. Display is re-evaluated
 * whenever the quest save data reports a completed objective.
 */
using Dialogue;
using Quests;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TriggerAfterDialogue))]
public class LessonVisualIndicatorBasedOnDialogueAndObjectiveCompletionSpawner : LessonVisualIndicatorSpawner
{
	[SerializeField] private QuestSaveDataHolder _questSaveData;
	
	private DialogueNodeData _dialogueNodeTrigger;
	private IDialogueSelector _dialogueSelector;

	protected override void Awake()
	{
		base.Awake();

		var triggerAfterDialogue = GetComponent<TriggerAfterDialogue>(); 
		_dialogueNodeTrigger = triggerAfterDialogue.DialogueTrigger; 
		_dialogueSelector = GetComponent<IDialogueSelector>();
		
		_questSaveData.OnObjectiveCompleted.Subscribe(_ =>
		{
			OnObjectiveCompleted();
		}).AddTo(gameObject);
	}

	private void OnObjectiveCompleted()
	{
		RefreshDisplayStatus();
	}

	protected override bool CanDisplayIndicator()
	{
		DialogueNodeData dialogueSelected = _dialogueSelector.GetDialogue();
		// The selector is queried first, but the node check runs only when the base condition
		// holds.
		return base.CanDisplayIndicator() && dialogueSelected.ContainsNode(_dialogueNodeTrigger);
	}
}
