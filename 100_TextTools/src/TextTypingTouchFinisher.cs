/*
 * Press-catching object shown while its TextTyper types and hidden once the whole text is typed; a
 * press on it finishes the current page or moves to the next one. Awake subscribes to the typer's
 * start and full-text events for this object's lifetime, and Start matches visibility to whether
 * typing is already running.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TextTools
{
    internal sealed class TextTypingTouchFinisher : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private TextTyper _typer;
        [SerializeField, Tooltip("If True, typing on the text itself does not trigger any action")]
        private bool _excludeTextArea;
        
        private RectTransform _rectTransform;
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _typer.OnStartTyping.Subscribe(_ => Show(true)).AddTo(gameObject);
            _typer.OnFullTextTyped.Subscribe(_ => Show(false)).AddTo(gameObject);
        }

        private void Start()
        {
            Show(_typer.IsTyping);
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // With _excludeTextArea set, presses inside this object's own rect are ignored.
            if(_excludeTextArea && IsTouchingTheTextArea(eventData)) return;
            _typer.FinishTypeOrGoToNextPage();
        }
        
        bool IsTouchingTheTextArea(PointerEventData eventData)
        {
            var hit = RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position,
                eventData.pressEventCamera, out var localPosition);
            return hit && _rectTransform.rect.Contains(localPosition);
        }
    }
}
