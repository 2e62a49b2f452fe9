/*
 * Fires the BaseTrigger once every listed quest objective is completed. Start checks the whole
 * list immediately; if it is not yet satisfied, each OnObjectiveCompleted notification, after
 * DelayInSec with _triggerDelaySec, rechecks the entire list, and the subscription held in
 * _disposable is dropped after the first successful trigger.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;
using UniRx;

namespace Quests
{
    public class TriggerAfterObjectivesCompletion
            : BaseTrigger
    {
        [SerializeField] private double _triggerDelaySec;
        [SerializeField] private QuestAndObjective[] _objectives;
        [SerializeField] private bool _triggerOnStartIfCompleted;
        [SerializeField] private bool _dontListenObjectiveCompletion;
        [SerializeField] private QuestSaveDataHolder _questSavedData;
        
        /// <summary>
        /// Holds the one live subscription so both OnObjectiveCompleted and OnDestroy can end it.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Start()
        {
            if (AreAllObjectivesCompleted())
            {
                if (_triggerOnStartIfCompleted)
                    Trigger();
                return;
            }

            if (_dontListenObjectiveCompletion)
                return;

            // No filter is applied: any objective completion causes a full recheck, since the list
            // can span several quests.
            _disposable.Disposable = _questSavedData.OnObjectiveCompleted
                .DelayInSec(_triggerDelaySec)
                .Subscribe(_ => OnObjectiveCompleted());
        }

        private void OnObjectiveCompleted()
        {
            if (AreAllObjectivesCompleted())
            {
                Trigger();
                // Disposing right after Trigger keeps later completions from firing it again.
                _disposable.Dispose();
            }
        }

        private void OnDestroy()
        {
            _disposable?.Dispose();
        }

        public bool AreAllObjectivesCompleted()
        {
            // With an empty _objectives array All returns true, so the list counts as satisfied at
            // Start.
            return _objectives.All(q => _questSavedData.IsObjectiveCompleted(q.Objective, q.Quest));
        }

        [Serializable]
        public class QuestAndObjective
        {
            public Quest Quest;
            public QuestObjective Objective;
        }
    }
}
