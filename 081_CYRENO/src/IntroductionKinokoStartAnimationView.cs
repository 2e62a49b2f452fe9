/*
 * Plays the introduction's opening walk-in animation. After Start gathers its components, it
 * builds a DOTween sequence that snaps the target transform to half size and waits. It then flags
 * the direction data as moving and starts repeating step sounds. It scales back to full size over
 * four seconds, stops movement and sounds, waits, and finally advances the parent introduction
 * container. Step sounds come from the serialized ground data, repeat through InvokeRepeating and
 * end with CancelInvoke.
 */
using DG.Tweening;
using Tools;
using Tools2D.Direction;
using Tools2D.Ground;
using UnityEngine;

[RequireComponent(typeof(DirectionDataContainer))]
[RequireComponent(typeof(AudioSource))]
public class IntroductionKinokoStartAnimationView : MonoBehaviour
{
    [SerializeField]
    private RectTransform _scalableTransform;

    [SerializeField]
    private GroundData _groudType;
    
    private DirectionDataContainer _directionData;
    private const float WaitDuration = 1f;
    private const float WalkDurationSec = 4f;
    private const float InitScale = .5f;
    private const Ease ScaleEase = Ease.InQuad;

    private IntroductionDataContainer _dataContainer;

    private AudioSource _audioSource;
    private const float StepSoundRepeatRate = .4f;
    private const float WaitBeforeNextStep = 1f;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _directionData = GetComponent<DirectionDataContainer>();
        _dataContainer = GetComponentInParent<IntroductionDataContainer>();
        StartAnimation();
    }

    private void StartAnimation()
    {
        Sequence sequence = DOTween.Sequence();
        // A zero-duration tween sets the scale to 0.5 at the start, so the walk always begins from
        // the same size.
        sequence.Append(_scalableTransform.DOScale(InitScale, 0));
        // In sequence time, before easing, walking starts at 1 s, full scale is reached at 5 s and
        // the next step fires at 6 s.
        sequence.AppendInterval(WaitDuration);
        sequence.AppendCallback(() => _directionData.SetIsMoving(true));
        sequence.AppendCallback(StartStepSound);
        // Append returns the sequence itself, so this SetEase applies InQuad to the whole sequence
        // and not only to this scale tween.
        sequence.Append(_scalableTransform.DOScale(1, WalkDurationSec)).SetEase(ScaleEase);
        sequence.AppendCallback(() => _directionData.SetIsMoving(false));
        sequence.AppendCallback(StopStepSounds);
        sequence.AppendInterval(WaitBeforeNextStep);
        sequence.AppendCallback(GoToNextStep);
    }

    private void GoToNextStep()
    {
        _dataContainer.GoToNextStep();
    }

    private void StartStepSound()
    {
        // The first step sound plays immediately (delay 0), then every 0.4 s until StopStepSounds
        // cancels it.
        InvokeRepeating(nameof(PlayStepSound), 0, StepSoundRepeatRate);
    }

    private void PlayStepSound()
    {
        // When no ground data or step clip is assigned, nothing plays, but the repeating invoke
        // keeps running until cancelled.
        if (_groudType != null && _groudType.StepSound != null)
        {
            _audioSource.PlayGameSound(_groudType.StepSound);
        }
    }

    private void StopStepSounds()
    {
        // CancelInvoke with no arguments cancels every pending Invoke on this behaviour, not only
        // PlayStepSound.
        CancelInvoke();
    }
}
