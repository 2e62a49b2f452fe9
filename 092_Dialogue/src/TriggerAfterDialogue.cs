/*
 * Fires its trigger, after an optional delay, when the shared holder takes the configured node.
 * The subscription lives only while the component is enabled and is replaced on each enable.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Dialogue
{
    public class TriggerAfterDialogue : BaseTrigger
    {
        [SerializeField] private float _delaySec;
        [SerializeField] private ReactiveDialogueNodeDataHolder _lastDialogueNode;
        [SerializeField] private DialogueNodeData _trigger;

        public DialogueNodeData DialogueTrigger => _trigger;
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            if (HasNoEffect())
            {
                return;
            }
            
            // The value held at enable time is skipped, so an earlier finished dialogue does not
            // fire, and null values are ignored. The delay applies before the comparison.
            _disposable.Disposable = _lastDialogueNode.Property
                .SkipLatestValueOnSubscribe()
                .Where(d => d != null)
                .DelayInSec(_delaySec)
                .Subscribe(dialogue =>
                {
                    if (dialogue == _trigger)
                    {
                        Trigger();
                    }
                });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
