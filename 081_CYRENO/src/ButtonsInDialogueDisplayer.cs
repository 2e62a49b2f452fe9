/*
 * Shows or hides this widget's content from the parent NPC and the parent current dialogue, and
 * re-checks whenever either one changes.
 */
using System;
using System.Linq;
using Dialogue;
using Tools;
using Tools2D.NPC;
using UITools;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

public class ButtonsInDialogueDisplayer : WidgetWithContent
{
	[SerializeField] private AnswerType _putSentenceInOrder;

	private void Start()
	{
		// CombineLatest waits until both sources have emitted at least once, and null dialogues
		// are filtered out first, so RefreshView never receives a null dialogue.
		Observable.CombineLatest(GetComponentInParent<NPCReactiveDataContainer>().Property, GetComponentInParent<DialogueDataContainer>().CurrentDialogue.Where(d => d != null),
				(npc, dialogue) => (npc, dialogue))
			.Subscribe(t => { RefreshView(t.npc, t.dialogue); })
			.AddTo(gameObject);
	}

	private void RefreshView(NPCData npcData, DialogueNodeData dialogue)
	{
		// Hidden when there is no NPC or when the node expects the configured answer type.
		Show(npcData != null && dialogue.AnswerType != _putSentenceInOrder);
	}
}
