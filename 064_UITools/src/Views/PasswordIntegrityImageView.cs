/*
 * Shows an ok or wrong icon for a password field handled by a parent component. The icon's sprite
 * and material follow the error text, and it is visible only while a password is typed. The
 * subscription is renewed on each enable and disposed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;
using Tools.Interfaces;
using UniRx;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class PasswordIntegrityImageView : BasicImage
    {
        [SerializeField] private Sprite _okImage;
        [SerializeField] private Sprite _wrongImage;
        [SerializeField] private Material _okMaterial;
        [SerializeField] private Material _wrongMaterial;
        [SerializeField] private bool _dontShowSuccess;

        private readonly SerialDisposable _disposable = new SerialDisposable();
        private IPasswordInputHandler _data;

        protected override void Awake()
        {
            base.Awake();

            // Tying the serial disposable to the game object also releases the subscription when
            // the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _data = GetComponentInParent<IPasswordInputHandler>();

            // A null password counts as empty. Throttling to the end of the frame merges error and
            // password changes from one frame into a single call.
            _disposable.Disposable = _data.PasswordError
                .CombineLatest(_data.PasswordProperty,
                    (error, password) => 
                        (error, password?.Length > 0))
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(t => OnError(t.error, t.Item2));
        }

        private void OnDisable() => _disposable.Disposable?.Dispose();

        private void OnError(string error, bool notEmpty)
        {
            var hasError = !string.IsNullOrEmpty(error);

            // With _dontShowSuccess set, a non-empty valid password stays hidden, and only errors
            // show.
            SetEnable(notEmpty && (hasError || !_dontShowSuccess));
            SetSprite(hasError ? _wrongImage : _okImage);
            SetMaterial(hasError ? _wrongMaterial : _okMaterial);
        }
    }
}
