/*
 * Makes a chosen speaker say one fixed dialogue when triggered, either at once or after a delay.
 * The speaker is resolved in Awake and again in Trigger if it was still null. HasNoEffect is
 * always false, so this trigger never reports itself as inert.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace SpeechBubble
{
    public class BubbleDialogueStarter : MonoBehaviour, ITriggerable
    {
        [SerializeField] private BubbleDialogue _dialogue;
        [SerializeField]
        [Tooltip("If not filed, will look to the closest bubble speaker in the parent hierarchy")]
        private Optional<BubbleSpeaker> _bubbleSpeaker;

        [SerializeField] private float _delaySec;

        private IBubbleSpeaker _speaker;

        private void Awake()
        {
            _speaker = GetSpeaker();
        }

        /// <summary>
        /// An assigned, enabled speaker wins; otherwise the nearest IBubbleSpeaker on this object
        /// or its parents is used, which may be a BubbleSpeakerContainer.
        /// </summary>
        private IBubbleSpeaker GetSpeaker()
        {
            if (_bubbleSpeaker.Enabled && _bubbleSpeaker.Value != null)
            {
                return _bubbleSpeaker.Value;
            }

            return GetComponentInParent<IBubbleSpeaker>();
        }
        
        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            if (_speaker == null)
                _speaker = GetSpeaker();

            // The delayed call is tied to this GameObject through AddTo, so destroying the object
            // first means the dialogue is never spoken.
            if (_delaySec > 0)
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(_delaySec))
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        _speaker?.Speak(_dialogue);
                    })
                    .AddTo(gameObject);
                
                return;
            }

            _speaker?.Speak(_dialogue);
        }
    }
}
