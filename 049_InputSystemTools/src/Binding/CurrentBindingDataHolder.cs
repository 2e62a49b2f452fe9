/*
 * Shared asset that tracks which input action is being rebound and under which binding group, and
 * relays conflict errors to listeners. SetCurrentAction starts a rebind and FinishBinding clears
 * it, and subscribers to CurrentAction see both changes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Current Binding Data")]
    public class CurrentBindingDataHolder : ScriptableObject
    {
        readonly ReactiveProperty<InputActionData> _currentAction = new ReactiveProperty<InputActionData>();
        public IReadOnlyReactiveProperty<InputActionData> CurrentAction => _currentAction;

        public BindingGroupData BindingGroup { get; private set; }

        readonly Subject<(InputActionData conflictingAction, InputControl control)> _onConflictError = new Subject<(InputActionData, InputControl)>();
        public System.IObservable<(InputActionData conflictingAction, InputControl control)> OnConflictError => _onConflictError;

        public void SetCurrentAction(InputActionData actionData, BindingGroupData bindingGroup)
        {
            // BindingGroup is set before the notification so subscribers read the new group;
            // forcing the notification makes picking the same action again still emit.
            BindingGroup = bindingGroup;
            _currentAction.SetValueAndForceNotify(actionData);
        }

        public void FinishBinding()
        {
            // Null means that no action is being rebound.
            _currentAction.Value = null;
        }

        public void NotifyConflictError(InputActionData conflictingAction, InputControl control)
        {
            _onConflictError.OnNext((conflictingAction, control));
        }
    }
}
