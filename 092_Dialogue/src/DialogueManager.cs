/*
 * Singleton entry point that starts dialogues on one of two screens: an info screen for plain
 * texts, and an interactive screen with a portrait and a name. Both are run by the sibling
 * DialogueDataContainer. Only one dialogue runs at a time: a start while either screen is on the
 * UI stack returns an empty observable and changes nothing.
 */
using System;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Dialogue
{
	[RequireComponent(typeof(DialogueDataContainer))]
	public class DialogueManager : Singleton<DialogueManager>
	{
		[SerializeField] private GameTextDataContainer _nameData;
		[SerializeField] private ReactiveSpriteDataContainer _portraitData;

		[SerializeField] private UIScreen _infoDialogueScreen;
		[SerializeField] private UIScreen _interactiveDialogueScreen;
		private DialogueDataContainer _dialogueData;

		public bool IsDialogueRunning => _infoDialogueScreen.IsInStack.Value || _interactiveDialogueScreen.IsInStack.Value;

		public IObservable<Unit> OnInfoDialogueStarted => _onInfoDialogueStarted;
		private readonly Subject<Unit> _onInfoDialogueStarted = new Subject<Unit>();
		
		public IObservable<Unit> OnStandardDialogueStarted => _onStandardDialogueStarted;
		private readonly Subject<Unit> _onStandardDialogueStarted = new Subject<Unit>();

		public IObservable<Unit> OnInfoDialogueFinished => _onInfoDialogueFinished;
		private readonly Subject<Unit> _onInfoDialogueFinished = new Subject<Unit>();

		public bool LastDialogueCanceled => _dialogueData.LastDialogueWasCanceled;

		protected override bool Awake()
		{
			if (!base.Awake())
			{
				return false;
			}

			_dialogueData = GetComponent<DialogueDataContainer>();
			return true;
		}

		public IObservable<Unit> DisplayTextInfoObservable(GameText text)
		{
			return DisplayTextInfoObservable(new[] {text});
		}

		/// <summary>
		/// The texts become a runtime node with no answers, so it ends after the last text.
		/// OnInfoDialogueFinished fires when the returned observable completes or fails, so it
		/// needs a subscriber.
		/// </summary>
		public IObservable<Unit> DisplayTextInfoObservable(GameText[] texts)
		{
			if (IsDialogueRunning)
			{
				return Observable.Empty<Unit>();
			}
			_onInfoDialogueStarted.OnNext(Unit.Default);
			return _dialogueData.StartDialogue(DialogueNodeData.FromGameTexts(texts), _infoDialogueScreen)
				.DoOnTerminate(() => _onInfoDialogueFinished.OnNext(Unit.Default));
		}

		public void DisplayTextInfo(GameText[] texts)
		{
			// Subscribing is what arms the close-to-cancel check and the finished event.
			DisplayTextInfoObservable(texts).Subscribe();
		}

		public IObservable<Unit> StartInteractiveDialogueObservable(DialogueNodeData dialogue,
			Sprite portrait,
			GameText interactableName = null, 
			bool isExitable = true)
		{
			if (IsDialogueRunning)
			{
				return Observable.Empty<Unit>();
			}
			
			// Portrait and name are set before StartDialogue opens the screen.
			_portraitData.SetValue(portrait);
			_nameData.SetValue(interactableName);
			return _dialogueData.StartDialogue(dialogue, _interactiveDialogueScreen, isExitable);
		}

		public void CancelDialogue()
		{
			if (IsDialogueRunning)
			{
				_dialogueData.CancelDialogue();
			}
		}
	}
}
