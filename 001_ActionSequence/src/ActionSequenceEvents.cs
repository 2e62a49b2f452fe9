using System;
using System.Linq;
using UniRx;

namespace ActionSequence
{
    /// <summary>
    /// Where the running action sequences are known: the starters register when a sequence starts
    /// and leave when it finishes, skipped, ended or cancelled.
    /// </summary>
    public class ActionSequenceEvents
    {
        public static ActionSequenceEvents Instance => _instance ?? (_instance = new ActionSequenceEvents());
        static ActionSequenceEvents _instance;

        readonly Subject<ActionSequenceStarter> _onActionSequenceStarted = new Subject<ActionSequenceStarter>();
        readonly Subject<(ActionSequenceStarter, bool)> _onActionSequenceFinished = new Subject<(ActionSequenceStarter, bool)>();
        readonly ReactiveCollection<ActionSequenceStarter> _currentActionSequences = new ReactiveCollection<ActionSequenceStarter>();

        public IObservable<ActionSequenceStarter> OnActionSequenceStarted => _onActionSequenceStarted;

        /// <summary>
        /// The starter and whether its sequence was cancelled; sent once it left the current list.
        /// </summary>
        public IObservable<(ActionSequenceStarter, bool)> OnActionSequenceFinished => _onActionSequenceFinished;

        public IReadOnlyReactiveCollection<ActionSequenceStarter> CurrentActionSequences => _currentActionSequences;

        public bool IsActionSequenceRelatedToPlayerRunning => _currentActionSequences.Any(s => s.IsRelatedToPlayer);

        public bool ShouldPreventPlayerMovementInput => _currentActionSequences.Any(s => s.PreventPlayerMovement);

        public bool ShouldHideUI => _currentActionSequences.Any(s => s.HideUI);

        public bool IsThereAnyUnskippableActionSequenceRelatedToPlayer() => _currentActionSequences.Any(s => s.IsRelatedToPlayer && !s.AllowSkip);

        internal void Register(ActionSequenceStarter starter)
        {
            _currentActionSequences.Add(starter);
            _onActionSequenceStarted.OnNext(starter);
        }

        internal void Unregister(ActionSequenceStarter starter, bool canceled)
        {
            _currentActionSequences.Remove(starter);
            _onActionSequenceFinished.OnNext((starter, canceled));
        }
    }
}
