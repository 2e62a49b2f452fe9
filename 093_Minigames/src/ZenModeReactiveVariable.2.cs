/*
 * Asset type for the zen mode flag that score saving and uploading check.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Zen Variable")]
    public sealed class ZenModeReactiveVariable : BoolReactiveVariable
    {
        
    }
}
