/*
 * Trigger that empties the pending micro message queue, either immediately or after a configured
 * delay.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;
using static UniRx.Observable;

namespace MicroMessages
{
    internal sealed class MicroMessageQueueCleaner : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private float _delaySec;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger( GameObject source )
        {
            // A positive delay starts a UniRx timer tied to this GameObject, so destroying it
            // first cancels the clear; zero or negative clears at once.
            if( _delaySec > 0f )
                Timer( TimeSpan.FromSeconds( _delaySec ) )
                    .Subscribe( _ => ClearQueue() )
                    .AddTo( gameObject );
            else
                ClearQueue();
        }

        private void ClearQueue()
        {
            MonoSingleton<MicroMessageManager>.Instance.ClearQueue();
        }
    }
}
