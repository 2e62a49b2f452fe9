/*
 * Finds which InputActionsData entry owns a given action by scanning each asset's actions in array
 * order, and returns the first match.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Actions Data Array")]
    public class InputActionsArrayDataHolder : StaticDataHolder<InputActionsData[]>
    {
        public InputActionsData GetActionsDataFromAction(InputAction action)
        {
            foreach (var inputActionData in Value)
            {
                foreach (var inputAction in inputActionData.Actions)
                {
                    if (action == inputAction)
                    {
                        return inputActionData;
                    }
                }
            }

            // Returns null when no asset in the array contains the action.
            return null;
        }
    }
}
