/*
 * Asset holding one reactive node, shared by writers and listeners through the asset reference.
 */
using Tools;
using UnityEngine;

namespace Dialogue
{
    [CreateAssetMenu(menuName = "Scriptables/Dialogues/Dialogue Reactive Holder")]
    public class ReactiveDialogueNodeDataHolder : ReactiveVariable<DialogueNodeData>
    {
    }
}
