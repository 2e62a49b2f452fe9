/*
 * Base for views that recolor a required Graphic from a model of type T. Listening starts in
 * Start, or in OnEnable when _listenOnEnable is set, through a SerialDisposable that replaces any
 * earlier subscription and is disposed along with the game object. In the OnEnable mode, OnDisable
 * halts updates until the next enable. A null model paints the Graphic white.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;
using UniRx;

namespace MVVM.Views
{
  [RequireComponent(typeof(Graphic))]
  public abstract class BaseReactiveColorApplierView<T> : MonoBehaviour
  {
    [SerializeField] bool _listenOnEnable;
    
    readonly SerialDisposable _disposable = new SerialDisposable();

    Graphic _graphic;

    void Awake()
    {
      _graphic = GetComponent<Graphic>();
      // AddTo(gameObject) disposes the container when the game object is destroyed, which ends
      // whichever subscription it holds at that time.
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

      // Only the current subscription ends here; the container stays usable for the next OnEnable.
      _disposable.Disposable?.Dispose();
    }

    void ListenToModelChanges()
    {
      _disposable.Disposable = this.ListenClosestModel<T>()
        .Subscribe(model =>
        {
          if (model == null)
            SetColor(Color.white);
          else
            SetColor(GetColor(model));
        });
    }

    void SetColor(Color color)
    {
      _graphic.color = color;
    }

    /// <summary>
    /// Called only with a non-null model.
    /// </summary>
    protected abstract Color GetColor(T model);
  }
}
