/*
 * Shows one star of the battle result. If the current test earned at least this star's index, it
 * animates the star in, plays its sound and starts particles after a delay. The delay grows with
 * the index, so stars appear one after another. The pending sound timer is cancelled on disable.
 */
using System;
using Tools;
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class BattleScoreStarView : MonoBehaviour
{
	private const float InitAnimationDelaySec = 0.6f;

	[SerializeField]
	private Image _starFullImage;

	[SerializeField]
	private Image _starBackgroundImage;

	[SerializeField]
	private int _index;

	[SerializeField]
	private BattleStarIconData _battleIcons;

	[SerializeField]
	private GameSound _starSound;

	[SerializeField]
	private UIParticlesStarter _particleStarter;

	private readonly SerialDisposable _soundDisposable = new SerialDisposable();

	private BattleDataContainer _battleData;

	private ScaleAnimator _scaleAnimator;

	private AudioSource _source;

	private void Awake()
	{
		_battleData = GetComponentInParent<BattleDataContainer>();
		_scaleAnimator = GetComponentInChildren<ScaleAnimator>(includeInactive: true);
		_source = GetComponent<AudioSource>();
		_starBackgroundImage.sprite = _battleIcons.GetStarSprite();
		_soundDisposable.AddTo(base.gameObject);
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
		// Indices start at 1: with 2 stars earned, stars 1 and 2 unlock and star 3 keeps only its
		// background.
		bool flag = _index <= test.GetStars();
		RefreshStarView(flag);
		if (flag)
		{
			// Delay is one show duration per earlier star plus 0.6 s. With a 0.3 s duration, star
			// 3 starts at 2 × 0.3 + 0.6 = 1.2 s and its particles at 1.4 s.
			float num = (_index - 1) * _scaleAnimator.ShowDuration + InitAnimationDelaySec;
			AnimateStar(num);
			EmitStarSound(num);
			EmitStartParticles(num + 0.2f);
		}
	}

	private void RefreshStarView(bool unlocked)
	{
		_starFullImage.sprite = _battleIcons.GetStarSprite();
		_starFullImage.enabled = unlocked;
	}

	private void AnimateStar(float delay)
	{
		_scaleAnimator.Animate(null, delay);
	}

	private void EmitStarSound(float delay)
	{
		_soundDisposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(delegate
		{
			_source.PlayGameSound(_starSound);
		});
	}

	private void EmitStartParticles(float delay)
	{
		_particleStarter.Play(delay);
	}
}
