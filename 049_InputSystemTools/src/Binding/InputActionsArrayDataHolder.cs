/*
 * Lookup over the array of action assets that finds which asset holds a given action.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Tools;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Actions Data Array")]
    public class InputActionsArrayDataHolder : StaticDataHolder<InputActionsData[]>
    {
        /// <summary>
        /// Linear search by reference over each asset's actions; the first asset that contains the
        /// action wins, and null is returned when none does.
        /// </summary>
        public InputActionsData GetActionsDataFromAction(InputAction action)
        {
            foreach (var actionsData in Value)
            {
                foreach (var inputAction in actionsData.Actions)
                {
                    if (action == inputAction)
                        return actionsData;
                }
            }

            return null;
        }
    }
}
