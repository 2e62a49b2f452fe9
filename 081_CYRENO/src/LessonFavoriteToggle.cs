/*
 * Keeps a Toggle matching the saved favorite state of the current lesson, and flips that state on
 * pointer click. While enabled, each lesson change sets isOn from the saved data, and no lesson
 * means off. A click toggles the saved flag and reads it back, so the toggle shows the stored
 * state.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
sealed class LessonFavoriteToggle : MonoBehaviour, IPointerClickHandler
{
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    [SerializeField] private LessonFavoriteSavedDataHolder _savedData;

    private Toggle _toggle;
    private LessonReactiveDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonReactiveDataContainer>();
        _toggle = GetComponent<Toggle>();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.Property.Subscribe(OnLessonChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnLessonChanged(LessonData lesson)
    {
        if (lesson == null)
        {
            _toggle.isOn = false;
            return;
        }

        _toggle.isOn = _savedData.IsFavorite(lesson);
    }

    public void TriggerAction()
    {
        // Only raises onValueChanged with the opposite value. It neither sets isOn nor changes the
        // saved favorite.
        _toggle.onValueChanged?.Invoke(!_toggle.isOn);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_data.Value != null)
        {
            var lesson = _data.Value;
        
            _savedData.ToggleFavorite(lesson);
            _toggle.isOn = _savedData.IsFavorite(lesson);
        }
    }
}
