/*
 * Shows or hides interactables according to whether one quest objective is completed in saved
 * data. Start sets the state once. If the objective is already completed, it applies the completed
 * state and ends. Otherwise it applies the opposite state and waits for the first completion
 * event, then switches.
 */
using Quests;
using System;
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    internal sealed class InteractableEnablerAccordingToObjectiveCompletion
        : MonoBehaviour
    {
        [SerializeField][Tooltip("If true, will look on the all children, otherwise only on this object")] private bool _lookInAllChildren;

        /// <summary>
        /// With this true, interactables stay hidden until completion and appear after it. With it
        /// false, the reverse happens.
        /// </summary>
        [SerializeField]
        private bool _enableIfCompleted;

        [SerializeField]
        private QuestObjective _objective;

        [SerializeField]
        private Quest _quest;

        [SerializeField]
        private QuestSaveDataHolder _questSavedData;



        private void Start()
        {
            if (IsObjectiveCompleted())
            {
                Enable(_enableIfCompleted);
                return;
            }

            // The live event is matched on the objective alone, while the initial check also uses
            // the quest.
            _questSavedData.OnObjectiveCompleted.Where(o => o.Item2 == _objective).Take(1).Subscribe(_ => {
                Enable(_enableIfCompleted);
            }).AddTo(gameObject);

            Enable(!_enableIfCompleted);
        }

        private bool IsObjectiveCompleted()
        {
            return _questSavedData.IsObjectiveCompleted(_objective, _quest);
        }

        /// <summary>
        /// Targets either every IInteractable in the children, inactive ones included, or only one
        /// on this object. If none is found, nothing changes.
        /// </summary>
        private void Enable(bool enable)
        {
            if (_lookInAllChildren)
            {
                EnableAllChildrenInteractables(enable);
                return;
            }

            if(this.TryGetComponent(out IInteractable interactable))
            {
                EnableInteractable(interactable, enable);
            }
        }

        private void EnableAllChildrenInteractables(bool enable)
        {
            foreach (var child in GetComponentsInChildren<IInteractable>(true))
            {
                EnableInteractable(child, enable);
            }
        }

        /// <summary>
        /// Toggles the whole GameObject that holds the interactable's Transform.
        /// </summary>
        private void EnableInteractable(IInteractable interactable, bool enable)
        {
            interactable.Transform.gameObject.SetActive(enable);
        }
    }
}
