/*
 * Shows a status icon for an email field whose handler is found on this object or a parent. The
 * icon stays hidden while the email is empty; otherwise it uses the error or ok sprite and
 * material, depending on whether the error text is empty. The subscription runs from OnEnable to
 * OnDisable.
 */
using UnityEngine;
using UniRx;
using Tools;
using Tools.Interfaces;

namespace UITools.Views
{
    internal sealed class EmailIntegrityImageView : BasicImage
    {
        [SerializeField] Sprite _okImage = null!;
        [SerializeField] Sprite _wrongImage = null!;

        [SerializeField] Material _okMaterial = null!;
        [SerializeField] Material _wrongMaterial = null!;

        readonly SerialDisposable _disposable = new SerialDisposable();
        IEmailInputHandler? _data = null;

        protected override void Awake()
        {
            base.Awake();
            // Tying the SerialDisposable to the GameObject also releases any live subscription
            // when the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            _data = GetComponentInParent<IEmailInputHandler>()!;

            // CombineLatest waits until both streams have emitted; ThrottleFrame batches changes
            // that arrive in the same frame into one update at the end of the frame.
            _disposable.Disposable = _data.EmailError
                .CombineLatest(_data.EmailProperty, (error, email) => (error, email?.Length > 0))
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(t => OnError(t.error, t.Item2));
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        void OnError(string error, bool notEmpty)
        {
            SetEnable(notEmpty);

            bool errorIsNotEmpty = !string.IsNullOrEmpty(error);

            SetSprite(errorIsNotEmpty ? _wrongImage : _okImage);
            SetMaterial(errorIsNotEmpty ? _wrongMaterial : _okMaterial);
        }
    }
}
