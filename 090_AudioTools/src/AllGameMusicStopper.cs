using System;
using Tools;
using UniRx;
using UnityEngine;

namespace AudioTools
{
    /// <summary>
    /// Stops all game music.
    /// </summary>
    sealed class AllGameMusicStopper : MonoBehaviour, ITriggerable
    {
        /// <summary>
        /// A delay of zero or less stops at once. Otherwise the timer is tied to this object, so
        /// destroying the object first cancels the stop.
        /// </summary>
        [SerializeField]
        float _delaySec;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            if (_delaySec > 0)
            {
                Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                    .Subscribe(_ => Stop())
                    .AddTo(gameObject);
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Stops the music in game music player singleton and clears its music stack.
        /// </summary>
        void Stop()
        {
            // Stopping the top track may start the previous one, which ClearStack then stops while
            // it releases every entry. Both calls are skipped when no player instance exists.
            SingletonFromAsset<GameMusicPlayer>.Instance?.StopCurrentMusic();
            SingletonFromAsset<GameMusicPlayer>.Instance?.ClearStack();
        }
    }
}
