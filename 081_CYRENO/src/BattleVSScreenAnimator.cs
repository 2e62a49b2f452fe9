/*
 * Plays the VS screen each time the object is enabled. The fade starts at once, the character move
 * sound plays at 0.7s, the bars and texts animate from 1.3s and the screen animation from 1.7s. At
 * 3s the content is hidden and the battle introduction is started on the parent
 * BattleDataContainer. Pending timers live in a CompositeDisposable, so disabling cancels them.
 */
using System;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BattleVSScreenAnimator : MonoBehaviour
{
    private const float Duration = 3;

    [SerializeField]
    private BasicAnimator _vsBarAnimation;
    [SerializeField]
    private BasicAnimator _vsTextAnimation;
    [SerializeField]
    private BasicAnimator _challengeTextAnimation;
    [SerializeField]
    private BasicAnimator _screenAnimation;
    [SerializeField]
    private FadeAnimator _fadeAnimator;

    [SerializeField]
    private GameSound _characterMoveSound;

    [SerializeField]
    private GameObject _content;

    private BattleDataContainer _battleData;
    private CompositeDisposable _disposable = new CompositeDisposable();

    private AudioSource _source;

    void Awake()
    {
        _battleData = GetComponentInParent<BattleDataContainer>();
        _source = GetComponent<AudioSource>();
    }


    private void OnEnable()
    {
        // A disposed CompositeDisposable disposes anything added to it later, so a fresh one is
        // needed on each enable for the new timers to run.
        _disposable?.Dispose();
        _disposable = new CompositeDisposable();
        StartAnimation();
    }

    public void StartAnimation()
    {
        _content.SetActive(true);

        _fadeAnimator.Animate(null, delay: 0f);


        // The screen animation is delayed 0.4s more than the bar and text animations, at 1.7s in
        // total.
        const float animInitDelay = 1.3f;
        _vsBarAnimation.Animate(null, delay: animInitDelay);
        _vsTextAnimation.Animate(null, delay: animInitDelay);
        _challengeTextAnimation.Animate(null, delay: animInitDelay);
        _screenAnimation.Animate(null, delay: animInitDelay + 0.4f);

        Observable
            .Timer(TimeSpan.FromSeconds(Duration))
            .Subscribe(_ =>
            {
                OnAnimationFinished();
            })
            .AddTo(_disposable);

        Observable
            .Timer(TimeSpan.FromSeconds(0.7f))
            .Subscribe(_ =>
            {
                _source.PlayGameSound(_characterMoveSound);
            })
            .AddTo(_disposable);
    }

    private void OnDisable()
    {
        _content.SetActive(false);
        // Disabling before the 3s timer fires cancels it, so StartIntroduction is not called for
        // an interrupted screen.
        _disposable?.Dispose();
    }

    private void OnAnimationFinished()
    {
        _content.SetActive(false);
        _battleData.StartIntroduction();
    }
}
