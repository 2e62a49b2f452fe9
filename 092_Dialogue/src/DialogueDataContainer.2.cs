/*
 * Runs a dialogue session. It steps through the texts of the current node, moves between nodes
 * when answers are given, and closes the UI screen when the session ends. StartDialogue must come
 * first, because it stores the screen that EndDialogue later closes. Each text shown is pushed
 * into the sibling GameTextDataContainer and cached. Cached disposable texts are disposed at the
 * end, except those whose audio is still playing. Listeners follow the current node, the last
 * ended node, answers and a finished signal through reactive properties and subjects.
 */
using System.Collections.Generic;
using System;
using Tools;
using Tools.Interfaces;
using UIFlow;
using UnityEngine;
using UniRx;

namespace Dialogue
{
    [RequireComponent(typeof(GameTextDataContainer))]
    public class DialogueDataContainer : MonoBehaviour
    {
        private readonly Subject<Unit> _onDialogueFinished = new Subject<Unit>();
        public IObservable<Unit> OnDialogueFinished => _onDialogueFinished;

        /// <summary>
        /// Emitted before any navigation, so subscribers still see the node that was answered as
        /// current.
        /// </summary>
        private readonly Subject<(DialogueAnswer answer, DialogueAnswerStatus status)> _onDialogueAnswer = new Subject<(DialogueAnswer, DialogueAnswerStatus)>();
        public IObservable<(DialogueAnswer answer, DialogueAnswerStatus status)> OnDialogueAnswer => _onDialogueAnswer;

        /// <summary>
        /// Holds the node that last ended with notification. It is cleared whenever a node with
        /// texts is set.
        /// </summary>
        [SerializeField] private ReactiveDialogueNodeDataHolder _endDialogueData = default;
        [SerializeField] private ReactiveDialogueNodeDataHolder _currentDialogueData = default;
        public IReadOnlyReactiveProperty<DialogueNodeData> CurrentDialogue => _currentDialogueData.Property;

        /// <summary>
        /// Every IGameText shown since the last disposal pass. Because it is a set, a repeated text
        /// is cached once.
        /// </summary>
        private readonly HashSet<IGameText> _cachedGameTexts = new HashSet<IGameText>();
        /// <summary>
        /// Position of the shown text inside the current node, from 0 to NText - 1.
        /// </summary>
        private int _dialogueTextIndex;
        /// <summary>
        /// Also true when there is no current node.
        /// </summary>
        public bool IsCurrentTextLastForThisDialogue => CurrentDialogue.Value == null || _dialogueTextIndex == CurrentDialogue.Value.NText - 1;
        public bool IsFirstTextFromDialogue => _dialogueTextIndex == 0;
        public bool IsPreviousText { get; private set; }
        public bool IsFirstTextFromDialoguesSerie { get; private set; }
        public bool LastDialogueWasCanceled { get; private set; }
        public bool IsCurrentDialogueExitable { get; private set; }

        private GameTextDataContainer _gameTextData;
        private UIScreen _screen;

        private void Awake()
        {
            // Each component starts with no current node, whatever the serialized holder
            // contained.
            _currentDialogueData.SetValue(null);
            _gameTextData = GetComponent<GameTextDataContainer>();
        }

        public IObservable<Unit> StartDialogue(DialogueNodeData dialogueNode, UIScreen screen, bool isExitable = true)
        {
            IsCurrentDialogueExitable = isExitable;
            // A null node returns a completed observable without opening or storing the screen,
            // but the exitable flag is still applied.
            if (dialogueNode == null) return Observable.ReturnUnit();

            _screen = screen;

            // A node with no texts never opens the screen. SetDialogue then ends it at once.
            var canEnter = dialogueNode.NText > 0;
            if (canEnter) screen.Open();
     
            LastDialogueWasCanceled = false;
            SetDialogue(dialogueNode, false, true);

            if (!canEnter) return Observable.ReturnUnit();
            // Completes the first time the screen is reported out of the stack, one frame after
            // each change. If a node is still current at that point, the screen was closed from
            // outside, so the session is cancelled.
            return _screen.IsInStack.DelayFrame(1).Where(isInStack => !isInStack).Take(1).AsUnitObservable().Do(canceled =>
            {
                if (_currentDialogueData.Value != null) CancelDialogue();
            });
        }

        public void AnswerDialogue(DialogueAnswer answer, DialogueAnswerStatus status, bool goToNextDialogue)
        {
            _onDialogueAnswer.OnNext((answer, status));
            // With goToNextDialogue false, the current node and text stay as they are.
            if (goToNextDialogue) GoToNextDialogueFromAnswer(answer, status);
        }

        public void GoToNextDialogueFromAnswer(DialogueAnswer answer, DialogueAnswerStatus status)
        {
            SetDialogue(answer.GetNextDialogue(status));
        }

        public void SetDialogue(DialogueNodeData dialogueNode, bool isPreviousDialogue = false, bool isFirstDialogue = false)
        {
            // A null next node ends the session normally: it notifies listeners and is not counted
            // as cancelled.
            if (dialogueNode == null)
            {
                EndDialogue();
                return;
            }
            // The empty node is made current first so that EndDialogue copies it into
            // _endDialogueData.
            if (dialogueNode.NText == 0)
            {
                _currentDialogueData.SetValue(dialogueNode);
                EndDialogue();
                return;
            }
            IsFirstTextFromDialoguesSerie = isFirstDialogue;
            _endDialogueData.SetValue(null);
            IsPreviousText = isPreviousDialogue;
            // Entering a node backwards starts at its last text. For example, NText 3 gives index
            // 2.
            _dialogueTextIndex = isPreviousDialogue ? dialogueNode.NText - 1 : 0;
            _currentDialogueData.SetValue(dialogueNode, true);
            SetGameText(dialogueNode.GetText(_dialogueTextIndex));
        }

        /// <summary>
        /// This method shows the message from the dialogue or goes to the next one
        /// </summary>
        public void ContinueOrEndDialogue()
        {
            IsFirstTextFromDialoguesSerie = false;

            _dialogueTextIndex++;
            IsPreviousText = false;
            var dialogueNodeData = _currentDialogueData.Value;
            if (dialogueNodeData == null) return;

            // With NText 3, the index goes 1, then 2, each showing a text. At 3 it falls through
            // to the answers or the end.
            if (_dialogueTextIndex < dialogueNodeData.NText)
            {
                var gameText = dialogueNodeData.GetText(_dialogueTextIndex);
                SetGameText(gameText);
                return;
            }

            // After the last text, a node with answers follows the first answer's default next
            // node.
            if (dialogueNodeData.NAnswers > 0)
            {
                var nextDialogue = dialogueNodeData.GetAnswers()[0].GetNextDialogue();
                SetDialogue(nextDialogue);
                return;
            }
            EndDialogue();
        }

        /// <summary>
        /// Writes the previous message in the dialogue
        /// </summary>
        public bool GoToPreviousTextOfCurrentDialogue()
        {
            // Returns false at the first text or with no current node, so it never steps back into
            // an earlier node.
            if (_dialogueTextIndex == 0 || _currentDialogueData.Value == null) return false;
            
            _dialogueTextIndex--;
            IsPreviousText = true;
            IsFirstTextFromDialoguesSerie = false;
            SetGameText(_currentDialogueData.Value.GetText(_dialogueTextIndex));
            return true;
        }
        
        private void SetGameText(GameText gameText)
        {
            _gameTextData.SetValue(gameText, true);
            // Cached so DisposeDialogues can release it when the session ends.
            _cachedGameTexts.Add(gameText.GetIGameText());
        }

        public void CancelDialogue()
        {
            // A cancel still notifies listeners, but marks the session as cancelled.
            EndDialogue(true, true);
        }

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
            // Closes the screen only if it is still open. After an outside close, it is already
            // out of the stack.
            if (_screen.IsInStack.Value) _screen.Close();
            if (notify)
            {
                // The finished signal fires while CurrentDialogue still holds the ending node, and
                // before _endDialogueData is updated.
                _onDialogueFinished.OnNext(Unit.Default);
                _endDialogueData.SetValue(_currentDialogueData.Value);
            }
            _currentDialogueData.SetValue(null);
            DisposeDialogues();
            // Resets to the default so the next session starts exitable unless told otherwise.
            IsCurrentDialogueExitable = true;
        }

        private void DisposeDialogues()
        {
            // Removals are gathered first because the set cannot change while it is being
            // enumerated.
            List<IGameText> toRemove = new List<IGameText>();
            foreach (var gameText in _cachedGameTexts)
            {
                if (gameText == null)
                {
                    toRemove.Add(gameText);
                    continue;
                }
                // Texts whose audio is still playing stay cached for a later disposal pass.
                if (gameText is IAudioFromResource && ((IAudioFromResource)gameText).IsAudioBeingPlayed()) continue;

                // Non-disposable texts are not removed and stay in the cache.
                if (gameText is IDisposable disposable)
                {
                    disposable.Dispose();
                    toRemove.Add(gameText);
                }
            }

            foreach (var gameText in toRemove)
            {
                _cachedGameTexts.Remove(gameText);
            }
        }

        private void OnDestroy()
        {
            // Releases whatever is still cached when the component is destroyed.
            DisposeDialogues();
        }
    }
}
