/*
 * Shows an ok or wrong sprite and material by whether the nearest IEmailInputHandler among its
 * parents reports an email error. The image is hidden while the email is empty, and it updates at
 * most once per frame while enabled.
 */
namespace UITools.Views
{
    using Tools.Interfaces;
    using UniRx;
    using UnityEngine;

    internal sealed class EmailIntegrityImageView : BasicImage
    {
        [SerializeField]
        private Sprite _okImage;

        [SerializeField]
        private Sprite _wrongImage;

        [SerializeField]
        private Material _okMaterial;

        [SerializeField]
        private Material _wrongMaterial;

        private IEmailInputHandler _data;

        private readonly SerialDisposable _disposable = new();

        protected override void Awake()
        {
            base.Awake();
            // Tying the SerialDisposable to the object ends any live subscription when it is
            // destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // The handler is looked up again on every enable.
            _data = GetComponentInParent<IEmailInputHandler>();
            _disposable.Disposable = _data.EmailError
                .CombineLatest(_data.EmailProperty, (error, email) => (error, emailNotEmpty: email?.Length > 0))
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(t => OnError(t.error, t.emailNotEmpty));
        }

        private void OnDisable()
        {
            // Drops the subscription while disabled; OnEnable builds a fresh one.
            _disposable.Disposable?.Dispose();
        }

        private void OnError(string error, bool notEmpty)
        {
            SetEnable(notEmpty);
            // A null or empty error string counts as ok.
            var hasError = !string.IsNullOrEmpty(error);
            SetSprite(hasError ? _wrongImage : _okImage);
            SetMaterial(hasError ? _wrongMaterial : _okMaterial);
        }
    }
}
