/*
 * Keeps a stack of the nodes shown in the current session and uses it to step backwards: first a
 * page of the typer, then a text of the node, then the previous node. After each typed page,
 * IsFirstTextProperty is pushed to tell whether the session's very first page is showing. The
 * stack is cleared when the dialogue finishes.
 */
using System.Collections.Generic;
using TextTools;
using UniRx;
using UnityEngine;

namespace Dialogue
{
	public class DialogueHistoryHandler : MonoBehaviour
	{
		public IReadOnlyReactiveProperty<bool> IsFirstTextProperty => _isFirstTextProperty;

		private readonly ReactiveProperty<bool> _isFirstTextProperty
			= new ReactiveProperty<bool>();

		private readonly Stack<DialogueNodeData> _dialogueNodeHistory = new Stack<DialogueNodeData>();
		[SerializeField] private TextTyper _typer;

		private DialogueDataContainer _data;

		private void Awake()
		{
			_data = GetComponentInParent<DialogueDataContainer>();
			_data.OnDialogueFinished
				.Subscribe(_ => OnDialogueEnded())
				.AddTo(gameObject);

			_data.CurrentDialogue
				.Subscribe(OnDialogueNodeChanged)
				.AddTo(gameObject);
			
			_typer.OnPageTyped
				.Subscribe(_ => OnPageTyped())
				.AddTo(gameObject);
		}

		private void OnPageTyped()
		{
			_isFirstTextProperty.SetValueAndForceNotify(IsFirstText());
		}

		/// <summary>
		/// True only with at most one node in history, the first text of the node and the typer's
		/// first page.
		/// </summary>
		public bool IsFirstText()
		{
			if (_dialogueNodeHistory.Count > 1)
			{
				return false;
			}

			if (!_data.IsFirstTextFromDialogue)
			{
				return false;
			}

			return _typer.IsFirstPage;
		}

		private void OnDialogueNodeChanged(DialogueNodeData dialogueNode)
		{
			if (dialogueNode == null)
			{
				return;
			}

			if (_dialogueNodeHistory.Count == 0)
			{
				_dialogueNodeHistory.Push(dialogueNode);
				return;
			}

			// A repeated notification of the same node is not pushed twice.
			if (_dialogueNodeHistory.Peek() != dialogueNode)
			{
				_dialogueNodeHistory.Push(dialogueNode);
			}
		}

		private void OnDialogueEnded()
		{
			_dialogueNodeHistory.Clear();
		}

		/// <summary>
		/// Going back a node pops the current one and the previous one, and SetDialogue with
		/// isPreviousDialogue then pushes the previous one back through CurrentDialogue: [A, B]
		/// becomes empty, then [A], showing A's last text. With one node left, the dialogue is
		/// cancelled.
		/// </summary>
		public void ReturnToPreviousText(bool manually)
		{
			bool flag = _typer.ReturnToPreviousPage(false);
			if (flag)
			{
				return;
			}
			bool currentDialogueData = _data.GoToPreviousTextOfCurrentDialogue();
			if (currentDialogueData)
			{
				return;
			}
			if (_dialogueNodeHistory.Count <= 1)
			{
				_data.CancelDialogue();
			}
			else
			{
				_dialogueNodeHistory.Pop();
				DialogueNodeData previousDialogue = _dialogueNodeHistory.Pop();
				_data.SetDialogue(previousDialogue, true);
			}
		}
	}
}
