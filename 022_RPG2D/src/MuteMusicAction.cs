/*
 * Mutes or unmutes the game music as one step of an action sequence, chosen by the serialized
 * flag. Performing and skipping apply the same change, so the music ends in the same state either
 * way. Performing completes at once.
 */
using ActionSequence;
using AudioTools;
using System;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class MuteMusicAction : BaseAction
    {
        [SerializeField][Tooltip("On: mute, off: unmute")] private bool _mute;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            Action();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            Action();
        }

        private void Action()
        {
            if (_mute)
            {
                GameMusicPlayer.Instance.Mute();
                return;
            }

            GameMusicPlayer.Instance.UnMute();
        }
    }
}
