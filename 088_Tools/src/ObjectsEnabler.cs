/*
 * Triggerable that activates every GameObject in a configured array, either immediately, after one
 * frame, or after a delay in seconds.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectsEnabler : MonoBehaviour, ITriggerable
    {
#pragma warning disable IDE0044
        [SerializeField]
#pragma warning restore IDE0044
        private GameObject[] _objects;

#pragma warning disable IDE0044
        [SerializeField]
#pragma warning restore IDE0044
        private bool _delayFrame;

        [SerializeField]
        private float _delaySeconds;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            // A positive delay in seconds takes precedence over the frame flag. A zero or negative
            // delay falls through to the frame check.
            if (_delaySeconds > 0)
            {
                // These timers are not tied to any object's lifetime, so a pending activation
                // still runs even after this component is gone.
                Observable.Timer(TimeSpan.FromSeconds(_delaySeconds)).Subscribe(_ => Show());
            }
            else if (_delayFrame)
            {
                Observable.TimerFrame(1).Subscribe(_ => Show());
            }
            else
            {
                Show();
            }
        }

        private void Show()
        {
            foreach (var go in _objects)
            {
                go.SetActive(true);
            }
        }
    }
}
