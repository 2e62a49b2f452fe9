/*
 * Tracks which voice handlers are currently playing and turns that shared set into two streams. A
 * start event fires on each reported start. An all-stopped event fires when a stop leaves the set
 * empty. Handlers report through SetVoiceStarted and SetVoiceStopped.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace AudioTools
{

    public class AudioEvents
    {
        /// <summary>
        /// Created lazily on first access to Instance, with no locking.
        /// </summary>
        static AudioEvents _instance;
        public static AudioEvents Instance => _instance ?? (_instance = new AudioEvents());

        readonly Subject<Unit> _onVoiceStarted = new Subject<Unit>();
        public IObservable<Unit> OnVoiceStarted => _onVoiceStarted;

        readonly Subject<Unit> _onAllVoiceStopped = new Subject<Unit>();
        public IObservable<Unit> OnAllVoiceStopped => _onAllVoiceStopped;

        /// <summary>
        /// Being a set, reporting the same handler twice still counts it only once.
        /// </summary>
        readonly HashSet<VoiceAudioSourceHandler> _currentVoicesRunning = new HashSet<VoiceAudioSourceHandler>();

        public int CurrentVoicesRunningCount => _currentVoicesRunning.Count;

        public void SetVoiceStarted(VoiceAudioSourceHandler source)
        {
            _currentVoicesRunning.Add(source);
            SendVoicesEventIfNeeded(afterAdition: true);
        }

        public void SetVoiceStopped(VoiceAudioSourceHandler source)
        {
            _currentVoicesRunning.Remove(source);
            SendVoicesEventIfNeeded(afterAdition: false);
        }

        void SendVoicesEventIfNeeded(bool afterAdition)
        {
            // Drops a null entry if one was added, so it never counts as a running voice.
            _currentVoicesRunning.Remove(null);

            int count = _currentVoicesRunning.Count;
            // Example: with one voice running, starting a second gives count 2 and fires a start
            // again. Stopping one of the two leaves count 1 and fires nothing.
            if (count > 0 && afterAdition)
            {
                _onVoiceStarted.OnNext(Unit.Default);
            }
            else if (count == 0 && !afterAdition)
            {
                _onAllVoiceStopped.OnNext(Unit.Default);
            }
        }
    }
}
