/*
 * Moves a RectTransform from local position _a to _b over and over. Each pass ends in a callback
 * that jumps back to _a and starts the next pass, which gives a one-way repeating slide.
 */
using DG.Tweening;
using UnityEngine;

namespace UITools.Animation
{
	public class ContinuousAToBAnimator : MonoBehaviour
	{
		[SerializeField] private Vector3 _a;
		[SerializeField] private Vector3 _b;
		[SerializeField] private float _duration = 2f;
		[SerializeField] private Ease _ease;
		[SerializeField] private bool _resetFirstStartPosition = true;
		
		private Sequence _sequence;
		private RectTransform _rectTransform;

		private void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
			if (_resetFirstStartPosition)
				_rectTransform.localPosition = _a;
		}

		private void OnEnable()
		{
			StartAnimation(isFirst: true);
		}

		private void OnDisable()
		{
			_sequence?.Kill();
		}

		private void StartAnimation(bool isFirst)
		{
			_sequence?.Kill();
			// On enable with _resetFirstStartPosition off, the first pass starts from the current
			// position; every later pass jumps to _a first.
			if (_resetFirstStartPosition || !isFirst)
				_rectTransform.localPosition = _a;
			_sequence = DOTween.Sequence();
			_sequence.Append(_rectTransform.DOLocalMove(_b, _duration).SetEase(_ease));
			_sequence.AppendCallback(() =>
			{
				StartAnimation(isFirst: false);
			});
		}
	}
}
