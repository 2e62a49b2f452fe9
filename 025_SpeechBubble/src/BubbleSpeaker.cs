/*
 * Spawns one bubble child on first use and drives it, either with a given dialogue or with a
 * random pick from its default list. Speak keeps at most one running speech in a SerialDisposable,
 * so a new line or Cancel ends the current one. SpeakObservable hands the speech to the caller
 * without touching that slot.
 */
using System;
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

namespace SpeechBubble
{
    public class BubbleSpeaker : MonoBehaviour, ITriggerable, IBubbleSpeaker
    {
        /// <summary>
        /// Holds the subscription of the speech started by Speak; Awake ties it to the GameObject
        /// so it ends when the object is destroyed.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private const float SpawnX = -0.5f;
        private const float SpawnY = 0.4f;
        
        [SerializeField] private GameObject _prefab;
        [SerializeField] private Vector2 _deltaPosition;
        [SerializeField] private float _triggerDelaySec;
        [SerializeField] private List<BubbleDialogue> _defaultDialogues;

        private SpeechBubbleDisplayer _speechBubble;

        /// <summary>
        /// Uses a random default dialogue and returns without subscribing; the caller owns the
        /// speech's lifetime.
        /// </summary>
        public IObservable<Unit> SpeakObservable() => SpeakObservable(PickOnRandomDialogue());

        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        public IObservable<Unit> SpeakObservable(BubbleDialogue dialogue)
        {
            CreateBubbleIfNeeded();

            return _speechBubble.Show(dialogue, dialogue.Sound);
        }

        private BubbleDialogue PickOnRandomDialogue()
        {
            return _defaultDialogues.PickOneRandomElement();
        }

        private void CreateBubbleIfNeeded()
        {
            if (_speechBubble != null) 
                return;

            GameObject instance = Instantiate(_prefab, transform);
            // The bubble sits at a fixed offset plus _deltaPosition in local space: a delta of
            // (0.2, 0.1) gives (-0.3, 0.5, 0).
            instance.transform.localPosition = new Vector3(SpawnX + _deltaPosition.x, SpawnY + _deltaPosition.y, 0);
            _speechBubble =  instance.GetComponent<SpeechBubbleDisplayer>();
        }

        public void Trigger(GameObject source)
        {
            // A null or empty default list makes triggering do nothing, because there is nothing
            // to pick from.
            if (HasNoEffect())
                return;

            if (_triggerDelaySec > 0)
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(_triggerDelaySec))
                    .Subscribe(_ =>
                    {
                        Speak();
                    })
                    .AddTo(gameObject);
                
                return;
            }
            
            Speak();
        }

        public void Speak() => Speak(PickOnRandomDialogue());

        public void Speak(BubbleDialogue dialogue)
        {
            // The old speech must be disposed before the new Show runs. Disposing it fires the
            // displayer's DoOnCancel Close, and if that happened on assignment it would hide the
            // bubble the new Show had just activated.
            _disposable.Disposable?.Dispose();
            
            _disposable.Disposable = SpeakObservable(dialogue)
                .Take(1)
                .Subscribe();
        }
        
        public void Cancel()
        {
            _disposable.Disposable?.Dispose();
        }

        public bool HasNoEffect() => _defaultDialogues.IsNullOrEmpty();
    }
}
