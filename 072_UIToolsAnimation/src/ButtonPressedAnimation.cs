/*
 * Gives a UI element press and hover feedback by tweening its RectTransform scale with DOTween.
 * Pointer down shrinks it and adjusts the graphic's raycast padding. Pointer up, click, exit when
 * not pressing, and disable all go through ReturnToDefault, which snaps scale and padding back.
 * Hover grows it slightly. A Button onClick that arrives without a tracked pointer press plays a
 * shrink-and-return sequence. One Sequence field is shared, so each new animation kills the
 * previous one.
 */
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UITools.Animation
{
	public class ButtonPressedAnimation : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		private const float TargetScalePress = 0.94f;
		private const Ease PressEaseCurve = Ease.OutQuint;
		private const float PressAnimationDuration = 0.1f;
		private const float TargetScaleHover = 1.03f;
		private const float HoverAnimationDuration = 0.15f;
		private const Ease HoverEaseCurve = Ease.OutQuint;

		[SerializeField] private bool _animateHover = true;
		[SerializeField] private bool _animatePress = true;
		/// <summary>
		/// When enabled, this value replaces the scale read in Awake as the rest scale that every
		/// return tween and reset goes back to.
		/// </summary>
		[SerializeField] private Optional<Vector3> _overridenInitLocalScale;

		private Sequence _sequence;
		private MaskableGraphic _graphic;
		private RectTransform _rectTransform;
		private Selectable _selectable;
		private Vector4 _initRaycastPaddding;
		private Vector3 _initLocalScale;

		/// <summary>
		/// Set only by StartPressAnimation and cleared by ReturnToDefault; while it is set, hover
		/// and the onClick sequence are blocked.
		/// </summary>
		private bool _isPressing;

		private void Awake()
		{
			_selectable = GetComponentInParent<Selectable>();
			_rectTransform = gameObject.GetComponent<RectTransform>();
			// Searches inactive children too; a MaskableGraphic must be found, because its raycast
			// padding is read here and written later.
			_graphic = GetComponentInChildren<MaskableGraphic>(true);
			_initRaycastPaddding = _graphic.raycastPadding;
			_initLocalScale = _overridenInitLocalScale.Enabled ? _overridenInitLocalScale.Value : _rectTransform.localScale;
		}

		private void Start()
		{
			if (_selectable is Button button)
				button.onClick.AddListener(OnButtonClicked);
		}

		private void OnDestroy()
		{
			if (_selectable is Button button)
				button.onClick.RemoveListener(OnButtonClicked);
		}

		private void OnButtonClicked()
		{
			// A tracked pointer press already shows feedback, so only clicks with no press in
			// progress animate.
			if (_isPressing) return;
			if (!_animatePress) return;
			PerformClickAnimation();
		}

		private void PerformClickAnimation()
		{
			_sequence?.Kill();
			
			_sequence = DOTween.Sequence();
			// DOScale with a float targets a uniform scale of 0.94, not 0.94 times the rest scale;
			// the second step returns to _initLocalScale.
			_sequence.Append(_rectTransform.DOScale(TargetScalePress, PressAnimationDuration).SetEase(PressEaseCurve));
			_sequence.Append(_rectTransform.DOScale(_initLocalScale, PressAnimationDuration).SetEase(PressEaseCurve));
			_sequence.AppendCallback(ReturnToDefault);
		}

		private void OnDisable()
		{
			ReturnToDefault();
		}
		
		private void ReturnToDefault()
		{
			_sequence?.Kill();
			_isPressing = false;
			_rectTransform.localScale = _initLocalScale;
			_graphic.raycastPadding = _initRaycastPaddding;
		}
		
		public void OnPointerDown(PointerEventData eventData)
		{
			if (!_animatePress) return;
			// With no Selectable found in the parents, presses always animate.
			if (_selectable == null || _selectable.interactable)
				StartPressAnimation();
		}

		private void StartPressAnimation()
		{
			_isPressing = true;
			_sequence?.Kill();
			_sequence = DOTween.Sequence();

			// The padding is set once when the press starts; it is not tweened alongside the
			// scale.
			_graphic.raycastPadding = GetFinalRaycastPadding();
			
			_sequence.Append(_rectTransform.DOScale(TargetScalePress, PressAnimationDuration).SetEase(PressEaseCurve));
		}
		
		private void StartHoverAnimation()
		{
			_sequence?.Kill();
			_sequence = DOTween.Sequence();
			_sequence.Append(_rectTransform.DOScale(TargetScaleHover, HoverAnimationDuration).SetEase(HoverEaseCurve));
		}

		private Vector4 GetFinalRaycastPadding()
		{
			// scaleDelta is -0.06. For a rect 200 wide with pivot.x 0.5, each horizontal term is
			// -0.06 * 0.5 * 200 = -6, and the pivot decides how the total is split between the two
			// sides. These terms are added to the current padding.
			var scaleDelta = TargetScalePress - 1f;

			var leftRightPading = scaleDelta * _rectTransform.pivot.x * _rectTransform.rect.width;
			var bottomRightPading = scaleDelta * (1- _rectTransform.pivot.x) * _rectTransform.rect.width;
			
			var topBottomPading = scaleDelta * _rectTransform.pivot.y * _rectTransform.rect.height;
			var bottomTopPading = scaleDelta * (1- _rectTransform.pivot.y) * _rectTransform.rect.height;

			var left = leftRightPading + _graphic.raycastPadding.x;
			var bottom = bottomRightPading + _graphic.raycastPadding.z;
			var top = topBottomPading + _graphic.raycastPadding.y;
			var right = bottomTopPading + _graphic.raycastPadding.w;
			
			return new Vector4(left, top, bottom, right);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			ReturnToDefault();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			ReturnToDefault();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (_isPressing || (_selectable != null && !_selectable.interactable) || !_animateHover)
				return;
			StartHoverAnimation();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// While a press is held, leaving keeps the shrunken state; the later pointer up resets
			// it.
			if (!_isPressing)
				ReturnToDefault();
		}
	}
}
