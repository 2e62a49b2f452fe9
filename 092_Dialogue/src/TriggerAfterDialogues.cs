/*
 * Calls the base Trigger when the dialogue node in a reactive holder becomes one listed in
 * _triggers. Each OnEnable subscribes to the holder's property through SkipLatestValueOnSubscribe
 * and DelayInSec, and OnDisable disposes that subscription.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using Tools;

namespace Dialogue
{
    public class TriggerAfterDialogues : BaseTrigger
    {
        /// <summary>
        /// Holds one subscription at a time, and assigning a new one disposes the previous one.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        [SerializeField] private float _delaySec;
        [SerializeField] private ReactiveDialogueNodeDataHolder _lastDialogueNode;
        [SerializeField] private DialogueNodeData[] _triggers;

        protected override void Awake()
        {
            base.Awake();
            // Also disposes the held subscription when the GameObject is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // No subscription is made when the base reports no effect.
            if (HasNoEffect())
                return;
            
            _disposable.Disposable = _lastDialogueNode.Property
                .SkipLatestValueOnSubscribe()
                .DelayInSec(_delaySec)
                .Subscribe((DialogueNodeData dialogue) =>
                {
                    // Each element is compared with default equality, so an empty array never
                    // fires.
                    if (_triggers.Contains(dialogue))
                        Trigger();
                });
        }

        /// <summary>
        /// The null check covers the case where OnEnable returned early and assigned nothing.
        /// </summary>
        private void OnDisable()
            => _disposable.Disposable?.Dispose();
    }
}
