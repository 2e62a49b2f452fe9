/*
 * Runs one dialogue session: it tracks the current node and the index of the shown text, pushes
 * each text into the sibling GameTextDataContainer, and moves from node to node through answers
 * until no node is left. StartDialogue opens a UI screen and has to come first, since EndDialogue
 * closes that screen. Progress goes through SetDialogue, ContinueOrEndDialogue and
 * GoToPreviousTextOfCurrentDialogue. EndDialogue raises OnDialogueFinished, copies the finished
 * node into the end holder and clears the current one; cached texts are disposed then or when the
 * object is destroyed.
 */
using System;
using System.Collections.Generic;
using Tools;
using Tools.Interfaces;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Dialogue
{
	[RequireComponent(typeof(GameTextDataContainer))]
	public class DialogueDataContainer : MonoBehaviour
	{
		/// <summary>
		/// Holds the last finished node; it is cleared to null whenever a new node with text
		/// starts.
		/// </summary>
		[SerializeField] private ReactiveDialogueNodeDataHolder _endDialogueData;
		[SerializeField] private ReactiveDialogueNodeDataHolder _currentDialogueData;

		public IObservable<Unit> OnDialogueFinished => _onDialogueFinished;

		private readonly Subject<Unit> _onDialogueFinished = new Subject<Unit>();

		public IObservable<(DialogueAnswer answer, DialogueAnswerStatus status)> OnDialogueAnswer => _onDialogueAnswer;

		private readonly Subject<(DialogueAnswer answer, DialogueAnswerStatus status)> _onDialogueAnswer
			= new Subject<(DialogueAnswer answer, DialogueAnswerStatus status)>();

		public IReadOnlyReactiveProperty<DialogueNodeData> CurrentDialogue => _currentDialogueData.Property;

		private readonly HashSet<IGameText> _cachedGameTexts = new HashSet<IGameText>();

		/// <summary>
		/// Also true when there is no current node; with NText 3 it is true only at index 2.
		/// </summary>
		public bool IsCurrentTextLastForThisDialogue => CurrentDialogue.Value == null 
			|| _dialogueTextIndex == CurrentDialogue.Value.NText - 1;

		public bool IsFirstTextFromDialogue => _dialogueTextIndex == 0;

		/// <summary>
		/// Index into the current node's texts; SetDialogue sets it to 0, or to the last index when
		/// going backwards.
		/// </summary>
		private int _dialogueTextIndex = 0;
		public bool IsPreviousText { get; private set; } = false;

		public bool IsFirstTextFromDialoguesSerie { get; private set; } = false;
		
		public bool LastDialogueWasCanceled { get; private set; } = false;
		
		public bool IsCurrentDialogueExitable { get; private set; } = false;

		private GameTextDataContainer _gameTextData;
		private UIScreen _screen;

		private void Awake()
		{
			// The holder is a shared asset, so it is reset here to show no running dialogue.
			_currentDialogueData.SetValue(null);
			_gameTextData = GetComponent<GameTextDataContainer>();
		}

		/// <summary>
		/// A null node completes at once without touching the screen. The screen opens only when
		/// the node has text; a node without text is set and ended straight away by SetDialogue,
		/// and a completed observable is returned.
		/// </summary>
		public IObservable<Unit> StartDialogue(DialogueNodeData dialogueNode, UIScreen screen, bool isExitable = true)
		{
			IsCurrentDialogueExitable = isExitable;
			if (dialogueNode == null)
			{
				return Observable.ReturnUnit();
			}
			_screen = screen;
			bool anyText = dialogueNode.NText > 0;
			
			if (anyText)
			{
				screen.Open();
			}

			LastDialogueWasCanceled = false;
			SetDialogue(dialogueNode, isFirstDialogue: true);

			// With text, the result completes when the screen leaves the UI stack, read one frame
			// late; if a node is still set then, the screen was closed from outside and the
			// dialogue is cancelled. This part runs only if the caller subscribes.
			return anyText 
				? _screen.IsInStack
					.DelayFrame(1)
					.Where(isInStack => !isInStack)
					.Take(1)
					.AsUnitObservable()
					.Do(canceled =>
					{
						if (_currentDialogueData.Value != null)
						{
							CancelDialogue();
						}
					}) 
				: Observable.ReturnUnit();
		}

		public void AnswerDialogue(DialogueAnswer answer, DialogueAnswerStatus status, bool goToNextDialogue)
		{
			// Listeners hear the answer before any move, so they still see the node it belongs to.
			_onDialogueAnswer.OnNext((answer, status));
			if (goToNextDialogue)
			{
				GoToNextDialogueFromAnswer(answer, status);
			}
		}

		public void GoToNextDialogueFromAnswer(DialogueAnswer answer, DialogueAnswerStatus status)
		{
			SetDialogue(answer.GetNextDialogue(status));
		}

		/// <summary>
		/// Null ends the dialogue; a node without text becomes current only so EndDialogue can
		/// report it as finished. Otherwise it starts at text 0, or at the last text when going
		/// backwards: with NText 4 and isPreviousDialogue, index 3.
		/// </summary>
		public void SetDialogue(DialogueNodeData dialogueNode, bool isPreviousDialogue = false, bool isFirstDialogue = false)
		{
			if (dialogueNode == null)
			{
				EndDialogue();
				return;
			}
			if (dialogueNode.NText == 0)
			{
				_currentDialogueData.SetValue(dialogueNode);
				EndDialogue();
				return;
			}

			IsFirstTextFromDialoguesSerie = isFirstDialogue;
			_endDialogueData.SetValue(null);
			IsPreviousText = isPreviousDialogue;
			_dialogueTextIndex = isPreviousDialogue ? dialogueNode.NText - 1 : 0;
			_currentDialogueData.SetValue(dialogueNode, true);
			SetGameText(dialogueNode.GetText(_dialogueTextIndex));
		}

		/// <summary>
		/// The index grows before the null check. Past the last text, the first answer from
		/// GetAnswers with Default status picks the next node, and after shuffling that may be any
		/// answer; a node with no answers ends the dialogue.
		/// </summary>
		public void ContinueOrEndDialogue()
		{
			IsFirstTextFromDialoguesSerie = false;
			_dialogueTextIndex++;
			IsPreviousText = false;

			DialogueNodeData currentDialogue = _currentDialogueData.Value;
			
			if (currentDialogue == null)
			{
				return;
			}

			if (_dialogueTextIndex < currentDialogue.NText)
			{			
				GameText newGameText = currentDialogue.GetText(_dialogueTextIndex);
				SetGameText(newGameText);
			}
			else if(currentDialogue.NAnswers > 0)
			{
				DialogueNodeData nextDialogue =
					currentDialogue.GetAnswers()[0].GetNextDialogue(DialogueAnswerStatus.Default);
				SetDialogue(nextDialogue);
			}
			else
			{
				EndDialogue();
			}
		}

		/// <summary>
		/// Returns false at the first text or with no node, so the caller can fall back to the
		/// previous node.
		/// </summary>
		public bool GoToPreviousTextOfCurrentDialogue()
		{
			if (_dialogueTextIndex == 0 || _currentDialogueData.Value == null)
			{
				return false;
			}

			_dialogueTextIndex--;
			IsPreviousText = true;
			IsFirstTextFromDialoguesSerie = false;
			SetGameText(_currentDialogueData.Value.GetText(_dialogueTextIndex));
			return true;
		}

		private void SetGameText(GameText gameText)
		{
			_gameTextData.SetValue(gameText, true);
			// Each shown text is cached so DisposeDialogues can release it later.
			_cachedGameTexts.Add(gameText.GetIGameText());
		}

		public void CancelDialogue()
		{
			EndDialogue(true, true);
		}
		
		/// <summary>
		/// Expects the screen set by StartDialogue. OnDialogueFinished fires before the end holder
		/// gets the node and before the current node is cleared, so subscribers still read the
		/// finished node as current; with notify false neither happens.
		/// </summary>
		public void EndDialogue(bool notify = true, bool canceled = false)
		{
			if (canceled)
			{
				LastDialogueWasCanceled = true;
			}
			else
			{
				LastDialogueWasCanceled = false;
			}

			if (_screen.IsInStack.Value)
			{
				_screen.Close();
			}
			
			if (notify)
			{
				_onDialogueFinished.OnNext(Unit.Default);
				_endDialogueData.SetValue(_currentDialogueData.Value);
			}
			_currentDialogueData.SetValue(null);
			DisposeDialogues();
			IsCurrentDialogueExitable = true;
		}

		/// <summary>
		/// Texts still playing audio stay cached for a later pass, as do texts that are not
		/// disposable. Disposed and null entries are removed after the loop, since the set can't
		/// change while it is being enumerated.
		/// </summary>
		private void DisposeDialogues()
		{
			var removed = new List<IGameText>();
			foreach (IGameText gameText in _cachedGameTexts)
			{
				if (gameText == null)
				{
					removed.Add(gameText);
				}
				else
				{
					if (gameText is IAudioFromResource audioFromResource && audioFromResource.IsAudioBeingPlayed())
					{
						continue;
					}
					if (gameText is IDisposable disposable)
					{
						disposable.Dispose();
						removed.Add(gameText);
					}
				}
			}

			foreach (IGameText gameText in removed)
			{
				_cachedGameTexts.Remove(gameText);
			}
		}

		private void OnDestroy()
		{
			DisposeDialogues();
		}
	}
}
