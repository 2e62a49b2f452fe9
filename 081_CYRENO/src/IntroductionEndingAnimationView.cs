/*
 * On start, shrinks the character image step by step with bouncing DOTween tweens, playing the
 * animation sound as each step begins. Awake caches the required AudioSource so the sequence
 * callbacks can play through it.
 */
using DG.Tweening;
using Tools;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class IntroductionEndingAnimationView : MonoBehaviour
{
    [SerializeField] private RectTransform _characterImage;
    [SerializeField] private GameSound _animationSound;

    private AudioSource _audioSource;
    private Ease _easing = Ease.OutBounce;
    private float _stepDuration = 0.5f;
    /// <summary>
    /// Each step tweens from the previous scale to the next over _stepDuration: 0.8, then 0.55, 0.3
    /// and 0.15, so four steps take 2 seconds in all.
    /// </summary>
    private float[] _targetScales = new float[] { 0.8f, 0.55f, 0.3f, 0.15f };

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        StartAnimation();
    }

    private void StartAnimation()
    {
        Sequence sequence = DOTween.Sequence();

        foreach (float targetScale in _targetScales)
        {
            // The callback is appended before each tween, so the sound fires at the start of every
            // step.
            sequence.AppendCallback(EmitSound);
            sequence.Append(_characterImage.DOScale(targetScale, _stepDuration).SetEase(_easing));
        }
    }

    private void EmitSound()
    {
        _audioSource.PlayGameSound(_animationSound, true);
    }
}
