/*
 * Button tied to the nearest IProcessor among its parents: it is enabled only while
 * IsProcessAvailable is true, and a click calls Process.
 */
namespace UITools.Views
{
    using Tools.Interfaces;
    using UniRx;
    using UnityEngine;

    internal sealed class ProcessButton : BasicButton
    {
        private readonly SerialDisposable _disposable = new();
        private IProcessor _data;

        private void Awake()
        {
            _data = GetComponentInParent<IProcessor>();

            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Availability is followed only while enabled; replacing the SerialDisposable drops
            // the previous subscription.
            _disposable.Disposable = _data.IsProcessAvailable.Subscribe(Enable);
        }

        private void OnDisable()
        {
            // Stops following availability while disabled; the destroy-bound SerialDisposable
            // covers teardown.
            _disposable.Disposable?.Dispose();
        }

        protected override void ClickAction()
        {
            _data.Process();
        }
    }
}
