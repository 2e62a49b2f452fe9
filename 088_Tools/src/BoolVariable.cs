/*
 * ScriptableObject asset holding a bool that is set at runtime.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Variables/Bool")]
    public class BoolVariable : RuntimeVariable<bool>
    {

    }
}
