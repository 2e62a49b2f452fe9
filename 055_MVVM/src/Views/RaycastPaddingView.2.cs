/*
 * Copies a model's RaycastPadding onto this object's Image, using the same Start-or-OnEnable
 * subscription pattern as the other reactive views. A null model resets the padding to
 * Vector4.zero, so hit testing uses the Image's own rect without any inset.
 */
using MVVM.Interfaces;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MVVM.Views
{
    internal sealed class RaycastPaddingView : MonoBehaviour
    {
        [SerializeField] bool _listenOnEnable = false;

        private readonly SerialDisposable _disposable = new SerialDisposable();
        private Image _image;

        #region Unity

        private void Awake()
        {
            // An Image must sit on this same GameObject, because GetComponent does not search
            // parents or children.
            _image = GetComponent<Image>();
            _disposable.AddTo(gameObject);
        }

        private void Start()
        {
            if (_listenOnEnable) return;
            ListenToModelChanges();
        }

        private void OnEnable()
        {
            if (!_listenOnEnable) return;
            ListenToModelChanges();
        }

        private void OnDisable()
        {
            if (!_listenOnEnable) return;
            _disposable.Disposable?.Dispose();
        }

        #endregion

        private void ListenToModelChanges()
        {
            // The SerialDisposable replaces and disposes any earlier subscription, so only one
            // listener is ever live.
            _disposable.Disposable = this.ListenClosestModel<IRaycastPadding>()
                .Subscribe(model => { _image.raycastPadding = GetPadding(model); });
        }

        private Vector4 GetPadding(IRaycastPadding model)
        {
            if (model == null)
                return Vector4.zero;

            return model.RaycastPadding;
        }
    }
}
