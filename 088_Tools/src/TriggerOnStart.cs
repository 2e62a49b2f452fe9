/*
 * Fires the triggerables once at Start, either immediately or after _delaySec.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools
{
    public class TriggerOnStart : BaseTrigger
    {
        [SerializeField] private float _delaySec;

        private void Start()
        {
            if (_delaySec > 0)
            {
                Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                    .Take(1)
                    .Subscribe(_ => { Trigger(); })
                    .AddTo(gameObject);
                return;
            }

            Trigger();
        }
    }
}
