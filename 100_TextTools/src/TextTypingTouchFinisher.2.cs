/*
 * Shows this object only while the typer is typing, and turns a pointer press on it into a request
 * to finish the typing or move to the next page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace TextTools
{
    internal sealed class TextTypingTouchFinisher : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private TextTyper _typer;
        [SerializeField, Tooltip("If True, typing on the text itself does not trigger any action")] bool _excludeTextArea;

        RectTransform _rectTransform;

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();

            // These subscriptions last until the GameObject is destroyed, so they keep working
            // while Show(false) has made it inactive.
            _typer.OnStartTyping
                .Subscribe(_ => Show(true))
                .AddTo(gameObject);

            _typer.OnFullTextTyped
                .Subscribe(_ => Show(false))
                .AddTo(gameObject);
        }

        /// <summary>
        /// Matches the current state, since typing may have begun before Awake subscribed.
        /// </summary>
        void Start() => Show(_typer.IsTyping);

        void Show(bool show) => gameObject.SetActive(show);

        public void OnPointerDown(PointerEventData eventData)
        {
            // With the flag set, a press counts only when its screen point falls outside this rect.
            if (_excludeTextArea && IsTouchingTheTextArea(eventData))
                return;

            _typer.FinishTypeOrGoToNextPage();
        }

        /// <summary>
        /// The press camera maps the screen point into the rect's space.
        /// </summary>
        bool IsTouchingTheTextArea(PointerEventData eventData) =>
            RectTransformUtility.RectangleContainsScreenPoint(_rectTransform, eventData.position, eventData.pressEventCamera);
    }
}
