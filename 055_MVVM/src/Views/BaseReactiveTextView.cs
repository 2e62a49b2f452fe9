/*
 * Base for text views that write a string from a model of type T into BasicText. Listening starts
 * in Start, or in OnEnable when _listenOnEnable is set, and a SerialDisposable holds one
 * subscription at a time until the game object is destroyed. OnModelChanged writes empty text for
 * a null model or a null string and can hide the object when _disableIfEmpty is set.
 */
using Tools;
using TextTools;
using UnityEngine;
using UniRx;

namespace MVVM.Views
{
  public abstract class BaseReactiveTextView<T> : BasicText
  {
    [SerializeField] bool _listenOnEnable;
    /// <summary>
    /// Incompatible with _listenOnEnable because hiding the object triggers OnDisable, which
    /// disposes the subscription, so nothing could bring the object back.
    /// </summary>
    [SerializeField, Tooltip("Do not use if we listen on Enable")] bool _disableIfEmpty;

    readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
      base.Awake();
      // Ends the held subscription when the game object is destroyed, whichever mode started it.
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

      // Only the current subscription is disposed; OnEnable later assigns a replacement to the
      // same container.
      _disposable.Disposable?.Dispose();
    }

    void ListenToModelChanges()
    {
      _disposable.Disposable = this.ListenClosestModel<T>()
        .Subscribe(OnModelChanged);
    }

    void OnModelChanged(T model)
    {
      if (model == null)
      {
        if (_disableIfEmpty)
          gameObject.SetActive(false);

        // Empty text clears any earlier model's string instead of leaving it on screen.
        SetText("");
      }
      else
      {
        string content = GetText(model);
        
        // A null string is written as "" so SetText never receives null.
        SetText(content ?? "");

        if (_disableIfEmpty)
          gameObject.SetActive(!content.IsNullOrEmpty());
      }
    }

    /// <summary>
    /// Called only with a non-null model.
    /// </summary>
    protected abstract string GetText(T model);
  }
}
