/*
 * Asset menu type deriving from StaticDataHolder with an InputActionData array argument.
 */
using System;
using Tools;
using UnityEngine;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Action Data List")]
    public class InputActionDataList : StaticDataHolder<InputActionData[]>
    {
        
    }
}
