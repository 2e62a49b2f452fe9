/*
 * Starts the configured music track through the GameMusicPlayer singleton as a sequence step that
 * completes at once. Skipping makes the same call, so the track plays whether or not the step is
 * skipped.
 */
using ActionSequence;
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class PlayMusicAction : BaseAction
    {
        [SerializeField]
        private AssetReferenceAudio _music;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            AudioTools.GameMusicPlayer.Instance.PlayMusic(_music, false);
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            AudioTools.GameMusicPlayer.Instance.PlayMusic(_music, false);
        }
    }
}
