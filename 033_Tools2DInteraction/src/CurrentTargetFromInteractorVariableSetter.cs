/*
 * Copies the sibling Interactor's target, along with the Interactor itself, into a shared
 * InteractorTargetReactiveVariable asset so objects outside this hierarchy can read it. Because
 * Target is a reactive property, subscribing writes the current value at once.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    [RequireComponent(typeof(Interactor))]
    public class CurrentTargetFromInteractorVariableSetter : MonoBehaviour
    {
        // Inspector
        [SerializeField]
        private InteractorTargetReactiveVariable _currentTarget;

        // Unity Methods

        private void Awake()
        {
            var interactor = GetComponent<Interactor>();
            interactor
                .Target
                .Subscribe(target => _currentTarget.SetTarget(interactor, target))
                .AddTo(gameObject);
        }
    }
}
