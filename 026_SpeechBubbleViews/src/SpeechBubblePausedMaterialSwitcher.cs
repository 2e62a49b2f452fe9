/*
 * Switches the attached Image to the serialized pause material while the parent
 * SpeechBubbleDisplayer is paused, and back to the material captured in Awake when it is not. The
 * subscription exists only while the component is enabled. OnEnable sets it through the
 * SerialDisposable, and OnDisable disposes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SpeechBubble.Views
{
    [RequireComponent(typeof(Image))]
    internal sealed class SpeechBubblePausedMaterialSwitcher : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private Material _pauseMaterial = null;
        #endregion Serialized Fields

        #region Fields
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private Material _defaultMaterial = null;
        private Image _image = null;
        #endregion Fields

        #region MonoBehaviour
        private void Awake()
        {
            _image = GetComponent<Image>();
            // This is captured before any switch happens, so unpausing restores the Image's
            // starting material.
            _defaultMaterial = _image.material;

            _disposable.AddTo(gameObject);
        }
        private void OnEnable()
        {
            _disposable.Disposable = GetComponentInParent<SpeechBubbleDisplayer>().IsPausedProperty.Subscribe(OnPauseStatusChanged);
        }
        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        #endregion MonoBehaviour

        private void OnPauseStatusChanged(bool isPaused)
        {
            _image.material = isPaused ? _pauseMaterial : _defaultMaterial;
        }
    }
}
