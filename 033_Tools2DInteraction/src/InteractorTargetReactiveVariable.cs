/*
 * A ScriptableObject asset that holds the latest target reported by any Interactor, and which
 * Interactor reported it, so scene objects can share them through the asset. Every SetTarget call
 * overwrites both, so with several writers the last one wins.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    [CreateAssetMenu(menuName = "Scriptables/Interaction/Interactor target")]
    public class InteractorTargetReactiveVariable : ScriptableObject
    {
        //Properties
        public IReadOnlyReactiveProperty<IInteractable> CurrentTarget => _currentTarget;
        public Interactor Interactor { get; private set; }

        //Reactive
        private readonly ReactiveProperty<IInteractable> _currentTarget = new ReactiveProperty<IInteractable>();

        public void SetTarget(Interactor interactor, IInteractable target)
        {
            Interactor = interactor;
            _currentTarget.Value = target;
        }
    }
}
