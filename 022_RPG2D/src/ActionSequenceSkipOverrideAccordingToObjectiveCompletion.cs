/*
 * Sets whether the ActionSequenceStarter on this object may be skipped, based on whether one quest
 * objective is completed in saved data. Start applies the rule at once. It applies it again the
 * first time that same quest and objective pair completes, then stops listening.
 */
using ActionSequence;
using Quests;
using System;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    [RequireComponent(typeof(ActionSequenceStarter))]
    internal sealed class ActionSequenceSkipOverrideAccordingToObjectiveCompletion
        : MonoBehaviour
    {
        [SerializeField]
        private QuestObjective _objective;

        [SerializeField]
        private Quest _quest;

        [SerializeField]
        private QuestSaveDataHolder _questSavedData;

        [SerializeField]
        private bool _allowSkipAfterCompletion;

        /// <summary>
        /// Cached in Awake so that Start and the completion callback can use it.
        /// </summary>
        private ActionSequenceStarter _actionSequence;



        private void Awake()
        {
            _actionSequence = GetComponent<ActionSequenceStarter>();
        }

        private void Start()
        {
            _questSavedData
                .OnObjectiveCompleted
                .Where(t => t.Item1 == _quest && t.Item2 == _objective)
                .Take(1)
                .Subscribe(_ => {
                    RefreshSkipStatus();
                })
                .AddTo(gameObject);

            RefreshSkipStatus();
        }

        private void RefreshSkipStatus()
        {
            _actionSequence.OverrideAllowSkip(ShouldAllowSkip());
        }

        /// <summary>
        /// A completed objective returns the flag itself; otherwise the result is its opposite.
        /// With the flag true, skipping is off before completion and on after it.
        /// </summary>
        private bool ShouldAllowSkip()
        {
            if (_questSavedData.IsObjectiveCompleted(_objective, _quest))
            {
                return _allowSkipAfterCompletion;
            }

            return !_allowSkipAfterCompletion;
        }
    }
}
