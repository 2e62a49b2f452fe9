using System;
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

namespace ActionSequence
{
    /// <summary>
    /// Runs its actions in order when triggered: each action starts when the previous one is done,
    /// or at once after an action that runs in parallel. The sequence is over when every action is
    /// done; it can be skipped (every action left jumps to its end state) or cancelled.
    /// </summary>
    public class ActionSequenceStarter : MonoBehaviour, ITriggerable
    {
        [SerializeField] string _tag;
        [SerializeField] bool _isRelatedToPlayer;
        [SerializeField] bool _allowSkip = true;
        [SerializeField] bool _preventPlayerMovement;
        [SerializeField] bool _hideUI;
        [SerializeReference] BaseAction[] _actions;

        readonly CompositeDisposable _runningActions = new CompositeDisposable();
        readonly List<BaseAction> _unfinishedActions = new List<BaseAction>();
        BaseAction _previousAction;
        BaseAction _awaitedAction;
        int _nextActionIndex;
        int _run;
        bool _isRunning;
        bool _isStartingAction;

        public string Tag => _tag;
        public bool IsRelatedToPlayer => _isRelatedToPlayer;
        public bool AllowSkip => _allowSkip;
        public bool PreventPlayerMovement => _preventPlayerMovement;
        public bool HideUI => _hideUI;
        public bool LastSequenceWasSkipped { get; private set; }

        public void OverrideAllowSkip(bool allowSkip) => _allowSkip = allowSkip;

        /// <summary>
        /// A sequence already running is not started again.
        /// </summary>
        public bool HasNoEffect()
            => _isRunning;

        public void Trigger(GameObject source)
        {
            if (_isRunning) return;

            _isRunning = true;
            _run++;
            _runningActions.Clear();
            _previousAction = null;
            _awaitedAction = null;
            _nextActionIndex = 0;
            LastSequenceWasSkipped = false;
            ActionSequenceEvents.Instance.Register(this);
            RunActions();
        }

        /// <summary>
        /// Every action not done yet and every action not started jumps to its end state, in order.
        /// </summary>
        public void SkipCurrentSequence()
        {
            if (!_isRunning) return;

            StopActions();
            foreach (var action in _unfinishedActions)
                action.SkipAction();
            while (_nextActionIndex < _actions.Length)
                _actions[_nextActionIndex++].SkipAction();
            LastSequenceWasSkipped = true;
            Finish(false);
        }

        /// <summary>
        /// Stops where it is: the actions not done yet are told, the others are not started.
        /// </summary>
        public void Cancel()
        {
            if (!_isRunning) return;

            StopActions();
            foreach (var action in _unfinishedActions)
                action.OnCancel();
            Finish(true);
        }

        void OnDestroy()
        {
            Cancel();
        }

        void RunActions()
        {
            int run = _run;
            while (_isRunning && _nextActionIndex < _actions.Length && !_unfinishedActions.Contains(_awaitedAction))
            {
                var action = _actions[_nextActionIndex++];
                var previousAction = _previousAction;
                _previousAction = action;
                if (!action.RunInParallel)
                    _awaitedAction = action;
                _unfinishedActions.Add(action);

                // An action done at once reports back while it starts: the loop then goes on.
                _isStartingAction = true;
                try
                {
                    _runningActions.Add(action.PerformAction(previousAction).Take(1).Subscribe(
                        _ => { },
                        e =>
                        {
                            Debug.LogError($"Action {action.GetType().Name} of sequence {_tag} failed: {e}");
                            OnActionDone(action, run);
                        },
                        () => OnActionDone(action, run)));
                }
                finally
                {
                    _isStartingAction = false;
                }
            }

            if (_isRunning && _run == run && _nextActionIndex >= _actions.Length && _unfinishedActions.Count == 0)
                Finish(false);
        }

        void OnActionDone(BaseAction action, int run)
        {
            if (run != _run || !_isRunning) return;

            _unfinishedActions.Remove(action);
            if (!_isStartingAction)
                RunActions();
        }

        void StopActions()
        {
            _run++;
            _runningActions.Clear();
        }

        void Finish(bool canceled)
        {
            _isRunning = false;
            _unfinishedActions.Clear();
            ActionSequenceEvents.Instance.Unregister(this, canceled);
        }
    }
}
