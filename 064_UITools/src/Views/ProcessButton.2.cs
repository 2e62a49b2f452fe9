/*
 * A button that calls Process on an IProcessor found on this object or a parent, and is enabled
 * only while the processor's IsProcessAvailable stream says so. The availability subscription
 * lives from OnEnable to OnDisable.
 */
#nullable enable
using UnityEngine;
using UniRx;
using Tools;
using Tools.Interfaces;

namespace UITools.Views
{
    internal sealed class ProcessButton : BasicButton
    {
        readonly SerialDisposable _disposable = new SerialDisposable();

        IProcessor? _data = null;

        void Awake()
        {
            // The lookup is done once in Awake, which runs before OnEnable, so the subscription
            // there can rely on _data.
            _data = GetComponentInParent<IProcessor>()!;
            _disposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            _disposable.Disposable = _data!.IsProcessAvailable.Subscribe(Enable);
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        protected override void ClickAction()
        {
            _data!.Process();
        }
    }
}
