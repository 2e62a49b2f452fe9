/*
 * On click, opens a tooltip with the current dialogue's hint next to this button. It does nothing
 * when there is no dialogue or the dialogue has no hint.
 */
using Tooltips;
using Tools;
using UITools;
using UnityEngine;

namespace Dialogue.Views {
    internal sealed class DialogueHintTooltipButton : BasicButton {
        private const string TooltipTag = "Hint";
        [SerializeField] private float _verticalOffset = 60f;

        [SerializeField] private TooltipBlueprint _tooltip;
        private DialogueDataContainer _dialogueData;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() => _dialogueData = GetComponentInParent<DialogueDataContainer>();

        protected override void ClickAction() {
            if(_dialogueData.CurrentDialogue.Value == null || !_dialogueData.CurrentDialogue.Value.HasHint()) {
                return;
            }

            // The tooltip is placed at this button's screen position, moved by _verticalOffset (60
            // by default) and tagged Hint. The cast requires this object's transform to be a
            // RectTransform.
            TooltipManager.Instance
                          .Create(_tooltip)
                          .SetClickPosition(((RectTransform) transform).GetScreenPosition())
                          .SetVerticalOffset(_verticalOffset)
                          .SetTag(TooltipTag)
                          .SetText(_dialogueData.CurrentDialogue.Value.GetHint())
                          .Show();
        }
    }
}
