/*
 * Asset that holds an array of InputActionData entries through the StaticDataHolder base.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Action Data List")]
    public class InputActionDataList : StaticDataHolder<InputActionData[]>
    {
        
    }
}
