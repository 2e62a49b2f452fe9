/*
 * On every enable, sets a CanvasGroup to full alpha and fades it to 0 over _duration; disabling
 * kills the fade and restores alpha 1. The tween is targeted at this component, so
 * DOTween.Kill(this) stops it.
 */
using DG.Tweening;
using UnityEngine;

namespace UITools.Animation
{
	[RequireComponent(typeof(CanvasGroup))]
	public class Unfader : MonoBehaviour
	{
		[SerializeField] private float _duration = 0.35f;

		private CanvasGroup _canvas;

		private void Awake()
		{
			_canvas = GetComponent<CanvasGroup>();
		}

		private void OnEnable()
		{
			DOTween.Kill(this);
			Unfade();
		}
		
		private void OnDisable()
        {
	        _canvas.alpha = 1f;
            DOTween.Kill(this);
        }

        private void Unfade()
		{
			_canvas.alpha = 1;
			_canvas.DOFade(0f, _duration).SetTarget(this);
		}
	}
}
