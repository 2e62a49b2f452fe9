using Tools;
using UnityEngine;

namespace InputTools
{
    /// <summary>
    /// Shared asset holding the current <see cref="InputType"/>; movement and interaction watch it.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/Input Type")]
    public class ReactiveInputTypeVariable : ReactiveVariable<InputType>
    {
    }
}
