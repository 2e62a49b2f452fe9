/*
 * Shared boolean asset telling score savers and uploaders whether zen mode is on.
 */
using Tools;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Zen Variable")]
    public sealed class ZenModeReactiveVariable : BoolReactiveVariable { }
}
