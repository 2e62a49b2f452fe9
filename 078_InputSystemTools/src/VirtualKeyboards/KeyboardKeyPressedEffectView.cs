/*
 * Shows a pressed-key overlay with the key's character while a pointer is held on an interactable
 * key, and briefly after button clicks. Pointer down shows the overlay and pointer up hides it. A
 * click shows it for 0.2 seconds, unless it is already visible or was hidden less than 0.2 seconds
 * earlier.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InputSystemTools.VirtualKeyboards
{
	[RequireComponent(typeof(KeyboardCharKey))]
	public class KeyboardKeyPressedEffectView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		private const float ShowDurationDuringClick = 0.2f;

		[SerializeField] private TMP_Text _text;
		[SerializeField] private CanvasGroup _content;

		private KeyboardCharKey _key;
		private bool _isVisible;
		private float _lastVisibleTime;

		private void Awake()
		{
			_key = GetComponent<KeyboardCharKey>();
			Show(false);
		}

		private void Start()
		{
			GetComponent<Button>().onClick.AddListener(OnButtonClicked);
		}

		private void OnDestroy()
		{
			GetComponent<Button>().onClick.RemoveListener(OnButtonClicked);
		}

		private void Show(bool show)
		{
			_content.gameObject.SetActive(show);
		}

		private void OnButtonClicked()
		{
			// Example: pointer up hides the overlay at 1.0 s, and the click that follows in the
			// same frame sees a 0 s gap, so it is ignored instead of flashing the overlay again.
			if (_isVisible || Time.time - _lastVisibleTime < ShowDurationDuringClick) return;

			ShowEffect();
			Observable.Timer(System.TimeSpan.FromSeconds(ShowDurationDuringClick))
				.Subscribe(_ => HideEffect()).AddTo(gameObject);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!_key.IsInteractable()) return;

			ShowEffect();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			HideEffect();
		}

		private void HideEffect()
		{
			_isVisible = false;
			_lastVisibleTime = Time.time;
			Show(false);
		}

		private void ShowEffect()
		{
			_isVisible = true;
			_text.text = _key.Value.ToString();
			Show(true);
		}
	}
}
