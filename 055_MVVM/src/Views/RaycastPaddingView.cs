/*
 * Sets the raycast padding of the Image on this object from an IRaycastPadding model, and resets
 * it to zero when there is no model. It follows the other appliers' lifecycle: listening starts in
 * Start, or in OnEnable when _listenOnEnable is set, through a SerialDisposable that is disposed
 * with the game object. In the OnEnable mode, OnDisable halts updates until the next enable.
 */
using MVVM.Interfaces;
using Tools;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace MVVM.Views
{
  sealed class RaycastPaddingView : MonoBehaviour
  {
    [SerializeField] bool _listenOnEnable;

    readonly SerialDisposable _disposable = new SerialDisposable();

    Image _image;

    void Awake()
    {
      // Unlike the base appliers this class has no RequireComponent, so the Image has to be added
      // to the object separately.
      _image = GetComponent<Image>();
      _disposable.AddTo(gameObject);
    }

    void Start()
    {
      if (_listenOnEnable)
        return;

      ListenToModelChanges();
    }

    void OnEnable()
    {
      if (!_listenOnEnable)
        return;

      ListenToModelChanges();
    }

    void OnDisable()
    {
      if (!_listenOnEnable)
        return;

      // Disposes the active subscription only, so the container can take a new one on the next
      // enable.
      _disposable.Disposable?.Dispose();
    }

    void ListenToModelChanges()
    {
      _disposable.Disposable = this.ListenClosestModel<IRaycastPadding>()
        .Subscribe(model => _image.raycastPadding = GetPadding(model));
    }

    Vector4 GetPadding(IRaycastPadding model)
    {
      if (model == null)
        return Vector4.zero;
      
      return model.RaycastPadding;
    }
  }
}
