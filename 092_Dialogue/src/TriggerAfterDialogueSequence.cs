/*
 * Fires its trigger once the watched holder takes the listed nodes in order. It raises
 * OnSequenceIncremented for each matched step except the last, and OnSequenceBroken when a
 * breaking node or an out-of-order sequence node arrives. Nodes in neither list are ignored and
 * leave progress as it is.
 */
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace Dialogue
{
    public class TriggerAfterDialogueSequence : BaseTrigger
    {
        [SerializeField] private ReactiveDialogueNodeDataHolder _lastDialogueNode;
        [SerializeField] private DialogueNodeData[] _dialoguesToTriggerInOrder;
        [SerializeField] private DialogueNodeData[] _dialoguesBreakingTheSequence;
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private readonly Subject<Unit> _onSequenceBroken = new Subject<Unit>();
        public IObservable<Unit> OnSequenceBroken => _onSequenceBroken;
        
        private readonly Subject<Unit> _onSequenceIncremented = new Subject<Unit>();
        public IObservable<Unit> OnSequenceIncremented => _onSequenceIncremented;
        
        /// <summary>
        /// Index of the last matched node; -1 means none has matched yet.
        /// </summary>
        private int _indexInSequence = -1;
        
        protected override void Awake()
        {
            ResetSequence();
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // An empty sequence never subscribes, which keeps the index lookup in
            // OnDialogueFinished in range.
            if (HasNoEffect() || _dialoguesToTriggerInOrder.Length == 0)
            {
                return;
            }
            _disposable.Disposable = _lastDialogueNode.Property
                .SkipLatestValueOnSubscribe()
                .Where(d => d != null)
                .Subscribe(OnDialogueFinished);
        }

        /// <summary>
        /// Example with [A, B, C]: A moves the index to 0, B to 1, and C triggers and resets it to
        /// -1. After A, a second A is checked against B, is found in the sequence and breaks it,
        /// resetting to -1 rather than 0. With a single node, its first match triggers without an
        /// increment. The index never passes Length minus 2, so newIndex stays in range.
        /// </summary>
        private void OnDialogueFinished(DialogueNodeData lastDialogue)
        {
            int newIndex = _indexInSequence + 1;
            DialogueNodeData nextDialogue = _dialoguesToTriggerInOrder[newIndex];
            if (lastDialogue == nextDialogue)
            {
                if (_dialoguesToTriggerInOrder.Last() == nextDialogue)
                {
                    Trigger();
                    ResetSequence();
                }
                else
                {
                    _indexInSequence++;
                    _onSequenceIncremented.OnNext(Unit.Default);
                }
            } else if (_dialoguesBreakingTheSequence.Contains(lastDialogue)
                       || _dialoguesToTriggerInOrder.Contains(lastDialogue))
            {
                ResetSequence();
                _onSequenceBroken.OnNext(Unit.Default);
            }
        }

        private void ResetSequence()
        {
            _indexInSequence = -1;
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
