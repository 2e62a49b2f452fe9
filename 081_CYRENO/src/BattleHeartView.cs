/*
 * Shows one heart by activating it and playing its scale animation. Hiding either reverses the
 * animation and deactivates the object when it ends, or deactivates it at once.
 */
using DG.Tweening;
using UITools.Animation;
using UnityEngine;

public class BattleHeartView : MonoBehaviour
{
	private ScaleAnimator _scaleAnimator;

	private void Awake()
	{
		_scaleAnimator = GetComponent<ScaleAnimator>();
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
		_scaleAnimator.Animate();
	}

	public void Hide(bool withAnimation = true)
	{
		if (withAnimation)
		{
			_scaleAnimator.ReverseAnimate(delegate
			{
				base.gameObject.SetActive(value: false);
			});
		}
		else
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
