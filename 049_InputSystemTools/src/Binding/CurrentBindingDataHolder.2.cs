/*
 * Holds the shared state of a rebinding session: the action being rebound, its binding group, and
 * a stream of conflict reports. SetCurrentAction sets BindingGroup before it pushes the action, so
 * subscribers that read BindingGroup when notified see the new group.
 */
using System;
using InputSystemTools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Current Binding Data")]
    public class CurrentBindingDataHolder : ScriptableObject
    {
        private readonly ReactiveProperty<InputActionData> _currentAction = new();
        public IReadOnlyReactiveProperty<InputActionData> CurrentAction => _currentAction;
        public BindingGroupData BindingGroup { get; private set; }

        private readonly Subject<(InputActionData, InputControl)> _onConflictError = new();
        public IObservable<(InputActionData conflictingAction, InputControl control)> OnConflictError => _onConflictError;

        public void SetCurrentAction(InputActionData actionData, BindingGroupData bindingGroup)
        {
            BindingGroup = bindingGroup;
            // Forces a notification even when the same action is chosen again, so restarting a
            // rebind on that action still reaches subscribers.
            _currentAction.SetValueAndForceNotify(actionData);
        }

        public void FinishBinding()
        {
            // A null value signals that no rebind is in progress.
            _currentAction.Value = null;
        }

        public void NotifyConflictError(InputActionData conflictingAction, InputControl control)
        {
            _onConflictError.OnNext((conflictingAction, control));
        }
    }
}
