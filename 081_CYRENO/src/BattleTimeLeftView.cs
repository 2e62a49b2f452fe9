/*
 * Mirrors the battle timer's remaining-time fraction on a progress bar. Once the fraction falls
 * below the threshold, a fade flicker starts; it stops and alpha resets to full when the fraction
 * is back at 1.
 */
using Tools;
using Tools.Interfaces;
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IProgressBar))]
public class BattleTimeLeftView : MonoBehaviour
{
	[SerializeField]
	private float _flickerThreshold = 0.2f;

	[SerializeField]
	private CanvasContinuousFadeAnimator _fadeAnimator;

	private IProgressBar _progressBar;

	private void Awake()
	{
		_progressBar = GetComponent<IProgressBar>();
	}

	private void Start()
	{
		GetComponentInParent<BattleTimer>().TimeLeftPrc.Subscribe(RefreshView).AddTo(base.gameObject);
	}

	private void RefreshView(float prc)
	{
		_progressBar.SetValue(prc);
		if (prc < _flickerThreshold)
		{
			_fadeAnimator.StartAnimationIfNeeded();
		}
		else if (Tools.SystemExtensions.IsAlmostEqualTo(prc, 1f))
		{
			_fadeAnimator.StopAnimation();
			_fadeAnimator.ResetAlphaToOne();
		}
	}
}
