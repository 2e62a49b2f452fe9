/*
 * Tints this Image with _highlightColor when the pointer enters it while a note is being dragged,
 * and sets it back to white on pointer exit or when the shared dragged note is cleared. The
 * subscription sits in a SerialDisposable. OnEnable replaces it, OnDisable disposes it, and Awake
 * ties it to the GameObject's lifetime.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelreRo.Views
{
    [RequireComponent(typeof(Image))]
    public class KanjiNoteColorSwitcherOnDragOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private KanjiNoteReactiveVariable _draggedNote;
        [SerializeField] private Color _highlightColor;
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private Image _image;
        
        private void Awake()
        {
            _image = GetComponent<Image>();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            ResetToDefaultColor();
            
            // Only the transition to null resets the tint, so dropping a note here ends the
            // highlight even though no pointer exit follows.
            _disposable.Disposable = _draggedNote.Property
                .Where(d => d == null)
                .Subscribe(_ => ResetToDefaultColor());
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_draggedNote.Value != null)
            {
                _image.color = _highlightColor;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ResetToDefaultColor();
        }

        private void ResetToDefaultColor()
        {
            // White is used as the default rather than whatever color the Image had before.
            _image.color = Color.white;
        }
    }
}
