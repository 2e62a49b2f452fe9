using System;
using Tools;
using UniRx;
using UnityEngine;
using static UniRx.Observable;

namespace MicroMessages
{
    /// <summary>
    /// The showing half of the displayer: one message on screen at a time, the others wait in the
    /// queue until the current one has had its duration and the gap between messages.
    /// </summary>
    public partial class MicroMessageDisplayer
    {
        /// <summary>
        /// The running duration timer. A new message replaces it; it ends with the GameObject.
        /// </summary>
        private readonly SerialDisposable _durationDisposable = new SerialDisposable();

        private bool IsShowingMessage => _currentMessage.microMessageInstance != null;

        private void Awake()
        {
            _durationDisposable.AddTo( gameObject );
        }

        /// <summary>
        /// While a message is on screen the builder waits in the queue; once the queue holds
        /// _maxQueueSize builders, new ones are dropped.
        /// </summary>
        internal void Show( MicroMessageBuilder builder )
        {
            if( IsShowingMessage )
            {
                if( _queue.Count < _maxQueueSize )
                    _queue.Enqueue( builder );

                return;
            }

            GameObject instance = CreateIfNeeded( builder.Blueprint );
            instance.GetComponent<MicroMessageModelDataContainer>().SetValue( builder.Model, true );
            _currentMessage = ( instance, builder.Blueprint );

            // The gap is part of the time on screen, so the views' show and hide animations end
            // before the next message replaces this one.
            _durationDisposable.Disposable = Timer( TimeSpan.FromSeconds( builder.Model.DurationSec + DelayBetweenMessagesSec ) )
                .Subscribe( OnMessageDurationElapsed );
        }

        /// <summary>
        /// A null model tells the views to hide the message.
        /// </summary>
        private void CloseCurrentMessage()
        {
            if( !IsShowingMessage )
                return;

            _currentMessage.microMessageInstance.GetComponent<MicroMessageModelDataContainer>().SetValue( null );
            _currentMessage = default;
        }
    }
}
