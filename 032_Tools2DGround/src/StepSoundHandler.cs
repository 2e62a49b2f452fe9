/*
 * Plays step sounds at a fixed rate while the parent's direction data reports movement and the
 * ground detector reports a ground. A change to either reactive value re-evaluates this state.
 * Start skips the values present when it subscribes, so the loop begins only after a first change.
 * Both subscriptions are disposed with this GameObject.
 */
using System;
using Tools;
using Tools2D.Direction;
using UnityEngine;
using UniRx;

namespace Tools2D.Ground
{
    [RequireComponent(typeof(GroundDetector))]
    [RequireComponent(typeof(AudioSource))]
    public class StepSoundHandler : MonoBehaviour
    {
        [SerializeField] private float _repeatRateSec = 0.4f;

        private AudioSource _source;
        private GroundDetector _groundDetector;
        private DirectionDataContainer _directionData;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            _groundDetector = GetComponent<GroundDetector>();
            _directionData = GetComponentInParent<DirectionDataContainer>();

            _source.loop = false;
        }

        private void Start()
        {
            _groundDetector.CurrentGround
                .SkipLatestValueOnSubscribe()
                .Subscribe(_ => OnStepConditionChanged())
                .AddTo(gameObject);
            _directionData.IsMoving
                .SkipLatestValueOnSubscribe()
                .Subscribe(_ => OnStepConditionChanged())
                .AddTo(gameObject);
        }

        private void OnStepConditionChanged()
        {
            // Stops any running step loop first, so repeated changes never stack several repeating
            // invokes.
            CancelInvoke();
            var currentGround = _groundDetector.CurrentGround.Value;
            if (!_directionData.IsMoving.Value || currentGround == null)
            {
                _source.Stop();
                return;
            }

            _source.volume = currentGround.StepVolume;
            // A delay of 0 plays the first step at once, then again every _repeatRateSec seconds
            // (0.4 by default).
            InvokeRepeating(nameof(PlayStepSound), 0, _repeatRateSec);
        }

        private void PlayStepSound()
        {
            var currentGround = _groundDetector.CurrentGround.Value;
            if(currentGround != null && currentGround.StepSound != null)
            {
                _source.PlayGameSound(currentGround.StepSound, false);
            }
        }
    }
}
