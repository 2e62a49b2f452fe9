/*
 * Changes the current floor when the last-dialogue holder changes to a node that is some floor's
 * trigger. If that floor is already current, an optional "nothing happened" text is shown after a
 * delay. Otherwise the base Trigger fires at once, the floor variable is set after an optional
 * delay, and the floor's arrival sound plays after a further optional delay. The sound plays on
 * the AudioSource found in parents, and every timer is bound to the game object so it is disposed
 * with it.
 */
using Dialogue;
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class FloorSwitcher : BaseTrigger
    {
        [Header("Nothing Happen Feedback")]
        [SerializeField]
        private float _nothingHappenedDialogueDelaySec = 0.5f;

        [SerializeField]
        private IntReactiveVariable _currentFloor;
        [SerializeField]
        private float _floorChangeTriggerDelaySec;
        [SerializeField]
        private float _soundDelaySec;

        [SerializeField]
        private ReactiveDialogueNodeDataHolder _lastDialogue;
        [SerializeField]
        private FloorDataList _floors;

        [SerializeField]
        private Optional<GameText> _nothingHappenedText;

        private AudioSource  _audioSource;

        protected override void Awake()
        {
            base.Awake();
            // The audio source is looked up once here and reused by PlayElevatorFloorReachedSound.
            _audioSource = GetComponentInParent<AudioSource>();
        }

        private void Start()
        {
            // Skipping the value already held at subscription means only later changes react, so a
            // node stored before Start does not move the floor.
            _lastDialogue.Property.SkipLatestValueOnSubscribe().Subscribe(OnDialogueChanged).AddTo(gameObject);
        }

        private void OnDialogueChanged(DialogueNodeData dialogueNode)
        {
            FloorData floorData = _floors.GetFloorFromDialogueTrigger(dialogueNode);
            if(floorData == null)
            {
                return;
            }

            // Example: while the current floor is 2, selecting the floor-2 trigger leaves the
            // floor unchanged, and at most the feedback text appears.
            if(floorData.Floor == _currentFloor.Value)
            {
                if(_nothingHappenedText.Enabled)
                {
                    ShowNothingHappenFeedback();
                }
                return;
            }

            Trigger();
            // A delay of zero or less switches the floor within this same call, right after
            // Trigger.
            if(_floorChangeTriggerDelaySec > 0f)
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(_floorChangeTriggerDelaySec))
                    .Subscribe(_ => SwitchFloor(floorData))
                    .AddTo(gameObject);

            }
            else
            {
                SwitchFloor(floorData);
            }
        }

        private void SwitchFloor(FloorData floorData)
        {
            _currentFloor.SetValue(floorData.Floor, false);
            // The sound delay is counted from the moment the floor value changes, not from the
            // dialogue, so the total wait is both delays added.
            if (_soundDelaySec > 0f)
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(_soundDelaySec))
                    .Subscribe(_ => PlayElevatorFloorReachedSound(floorData))
                    .AddTo(gameObject);
            }
            else
            {
                PlayElevatorFloorReachedSound(floorData);
            }
        }

        private void PlayElevatorFloorReachedSound(FloorData floorData)
        {
            _audioSource.PlayGameSound(floorData.FloorReachedSound, true);
        }

        private void ShowNothingHappenFeedback()
        {
            Observable
                .Timer(TimeSpan.FromSeconds(_nothingHappenedDialogueDelaySec))
                .Subscribe(_ => Singleton<DialogueManager>.Instance.DisplayTextInfoObservable(_nothingHappenedText.Value))
                .AddTo(gameObject);
        }
    }
}
