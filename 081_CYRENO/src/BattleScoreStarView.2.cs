/*
 * Shows one result star per instance. On each enable it fills the star when its index is within
 * the current test's star count, then delays its scale animation, sound and particles by index so
 * the stars appear one after another.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Tools;
using UITools;
using UITools.Animation;

[RequireComponent(typeof(AudioSource))]
public class BattleScoreStarView : MonoBehaviour
{
    private const float InitAnimationDelaySec = 0.6f;

    [SerializeField]
    private Image _starFullImage, _starBackgroundImage;
    
    [SerializeField]
    private int _index;

    [SerializeField]
    private BattleStarIconData _battleIcons;

    [SerializeField]
    private GameSound _starSound;

    [SerializeField]
    private UIParticlesStarter _particleStarter;

    /// <summary>
    /// Holds the pending delayed sound. Replacing it cancels an earlier timer, and OnDisable
    /// cancels it so no sound plays after the star is hidden.
    /// </summary>
    private readonly SerialDisposable _soundDisposable = new SerialDisposable();
    
    private BattleDataContainer _battleData;
    private ScaleAnimator _scaleAnimator;
    private AudioSource _source;

    private void Awake()
    {
        _battleData = GetComponentInParent<BattleDataContainer>();

        _scaleAnimator = GetComponentInChildren<ScaleAnimator>(true);

        _source = GetComponent<AudioSource>();

        _starBackgroundImage.sprite = _battleIcons.GetStarSprite();

        _soundDisposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        RefreshView(_battleData.CurrentTest);
    }

    private void OnDisable()
    {
        _soundDisposable.Disposable?.Dispose();
    }

    private void RefreshView(BattleTest test)
    {
        if (test == null)
        {
            return;
        }

        // Example: with 2 stars, stars with index 1 and 2 are filled, and the star with index 3
        // shows only its background.
        bool willShow = _index <= test.GetStars();
        RefreshStarView(willShow);

        if (willShow)
        {
            // Example: index 3 with a show duration of 0.3 s gives 2 * 0.3 + 0.6 = 1.2 s, and its
            // particles start 0.2 s later.
            float delay = (_index - 1) * _scaleAnimator.ShowDuration + InitAnimationDelaySec;
            
            AnimateStar(delay);
            EmitStarSound(delay);
            EmitStartParticles(delay + .2f);
        }
    }

    private void RefreshStarView(bool unlocked)
    {
        _starFullImage.sprite = _battleIcons.GetStarSprite();
        _starFullImage.enabled = unlocked;
    }

    private void AnimateStar(float delay)
    {
        _scaleAnimator.Animate(delay: delay);
    }

    private void EmitStarSound(float delay)
    {
        _soundDisposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(delay))
            .Subscribe(_ => _source.PlayGameSound(_starSound));
    }

    private void EmitStartParticles(float delay)
    {
        _particleStarter.Play(delay);
    }
}
