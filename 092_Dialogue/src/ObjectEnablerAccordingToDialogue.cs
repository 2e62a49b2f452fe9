/*
 * Shows its content when the watched holder takes the configured node and hides it for any other
 * value, null included, but leaves it as it is for the ignored nodes. The content starts hidden.
 */
using System.Linq;
using Tools;
using UIFlow;
using UITools;
using UniRx;
using UnityEngine;

namespace Dialogue
{
    sealed class ObjectEnablerAccordingToDialogue : WidgetWithContent 
    {
        [SerializeField] private DialogueNodeData _enableOnDialogue;
        [SerializeField] [Tooltip("If any dialogue from this list is triggered, will ignore it for the decision")]
        private DialogueNodeData[] _ignoreDialogues;
        
        [SerializeField] private ReactiveDialogueNodeDataHolder _lastDialogueNode;

        private void Start()
        {
            Show(false);
            _lastDialogueNode.Property
                .Subscribe(OnDialogueChanged)
                .AddTo(gameObject);
        }

        /// <summary>
        /// Example with enable node A and ignored node B: A shows the content, B keeps it shown,
        /// then C or null hides it.
        /// </summary>
        private void OnDialogueChanged(DialogueNodeData dialogue)
        {
            if (dialogue == _enableOnDialogue)
            {
                Show(true);
            }
            else if(_ignoreDialogues.Contains(dialogue))
            {
                return;
            }
            else
            {
                Show(false);
            }
        }
    }
}
