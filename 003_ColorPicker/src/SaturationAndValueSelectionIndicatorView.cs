/*
 * Moves a marker inside its parent rect so that its x follows saturation and its y follows value,
 * and switches its colour for contrast. It starts listening only after the parent has a non-zero
 * width, because positions are computed from the parent's size.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Image))]
    public class SaturationAndValueSelectionIndicatorView : MonoBehaviour
    {
        private RectTransform _parentRect;
        private RectTransform _rectTransform;
        private Image _image;
        private HSVColorPickerDataContainer _hsvData;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();

            _parentRect = transform.parent.GetComponent<RectTransform>();
            _hsvData = GetComponentInParent<HSVColorPickerDataContainer>();
        }

        private void Start()
        {
            // Polls every frame until the parent rect reports a width above zero, acts once, and
            // then Take(1) ends the polling. Height is not checked.
            Observable.EveryUpdate().Where(_ => _parentRect.rect.width > 0).Take(1).Subscribe(_ =>
            {
                ListenToColorChanges();
            }).AddTo(gameObject);
        }

        private void ListenToColorChanges()
        {
            Observable.CombineLatest(_hsvData.S, _hsvData.V, (s, v) => (s, v)).Subscribe(t =>
            {
                OnSaturationValueChanged(t.Item1, t.Item2);
            }).AddTo(gameObject);
        }

        private void OnSaturationValueChanged(float s, float v)
        {
            RefreshColor(v);

            // Maps 0..1 onto -half..+half of the parent size around its local origin. With width
            // 200 and s = 0.75, x = 150 - 100 = 50. z is kept as it is.
            var position = new Vector3(
                s * _parentRect.rect.width - _parentRect.rect.width / 2,
                v * _parentRect.rect.height - _parentRect.rect.height / 2,
                _rectTransform.localPosition.z
            );

            _rectTransform.localPosition = position;
        }

        private void RefreshColor(float v)
        {
            // Below value 0.3 the area is dark, so the marker turns white. Otherwise it is black.
            _image.color = v < 0.3f ? Color.white : Color.black;
        }
    }
}
