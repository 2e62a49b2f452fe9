/*
 * Stops the current music through the GameMusicPlayer after an optional delay, as an action
 * sequence step. Skipping stops it at once with no wait.
 */
using ActionSequence;
using AudioTools;
using System;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class ResumeBackgroundMusicAction : BaseAction
    {
        [SerializeField]
        private float _delaySec;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // A delay above zero defers the stop until the timer fires after subscription. Zero or
            // less stops the music right here, when PerformAction is called, and returns an
            // already-complete observable.
            if (_delaySec > 0)
            {
                return
                    Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                        .ContinueWith(_ =>
                        {
                            return StopMusicObservable();
                        });
            }

            return StopMusicObservable();
        }

        private IObservable<Unit> StopMusicObservable()
        {
            StopMusic();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            StopMusic();
        }

        private void StopMusic()
        {
            AudioTools.GameMusicPlayer.Instance.StopCurrentMusic();
        }
    }
}
