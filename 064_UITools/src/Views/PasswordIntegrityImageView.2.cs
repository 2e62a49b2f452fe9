/*
 * Shows a status icon for a password field whose handler is found on this object or a parent. The
 * icon is hidden while the password is empty, and it picks error or ok visuals depending on
 * whether the error text is empty. When _dontShowSuccess is set, only the error state is ever
 * shown.
 */
using UnityEngine;
using UniRx;
using Tools;
using Tools.Interfaces;

namespace UITools.Views
{
    internal sealed class PasswordIntegrityImageView : BasicImage
    {
        [SerializeField] Sprite _okImage = null!;
        [SerializeField] Sprite _wrongImage = null!;

        [SerializeField] Material _okMaterial = null!;
        [SerializeField] Material _wrongMaterial = null!;

        [SerializeField] bool _dontShowSuccess = false;

        readonly SerialDisposable _disposable = new SerialDisposable();
        IPasswordInputHandler? _data = null;

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            _data = GetComponentInParent<IPasswordInputHandler>()!;

            // The two streams are combined so that either one changing re-evaluates the icon; the
            // frame throttle merges changes made in the same frame into a single call.
            _disposable.Disposable = _data.PasswordError
                .CombineLatest(_data.PasswordProperty, (error, password) => (error, password?.Length > 0))
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(t => OnError(t.error, t.Item2));
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        void OnError(string error, bool notEmpty)
        {
            bool errorIsNotEmpty = !string.IsNullOrEmpty(error);

            // With a non-empty password and no error, the icon shows only when _dontShowSuccess is
            // false; with an error it shows either way.
            SetEnable(notEmpty && (errorIsNotEmpty || !_dontShowSuccess));

            SetSprite(errorIsNotEmpty ? _wrongImage : _okImage);
            SetMaterial(errorIsNotEmpty ? _wrongMaterial : _okMaterial);
        }
    }
}
