using System;
using UniRx;
using UnityEngine;

namespace MelreRo
{
    /// <summary>
    /// Process-wide hub for matching results; listeners tie their subscriptions to their own lifetime.
    /// </summary>
    public class MelreRoEvents
    {
        private static MelreRoEvents _instance;
        public static MelreRoEvents Instance => _instance ??= new MelreRoEvents();

        private readonly Subject<(IKanjiNote, Vector2)> _onSuccess = new Subject<(IKanjiNote, Vector2)>();
        public IObservable<(IKanjiNote, Vector2)> OnSuccess => _onSuccess;

        private readonly Subject<Unit> _onFail = new Subject<Unit>();
        public IObservable<Unit> OnFail => _onFail;

        /// <summary>
        /// The position is the screen position of the slot where the match happened.
        /// </summary>
        public void NotifySuccess(IKanjiNote note, Vector2 position)
        {
            _onSuccess.OnNext((note, position));
        }

        public void NotifyFail()
        {
            _onFail.OnNext(Unit.Default);
        }
    }
}
