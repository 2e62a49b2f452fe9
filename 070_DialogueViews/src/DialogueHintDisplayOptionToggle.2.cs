/*
 * Toggle bound to the global DialogueOptions hint-button flag: its state is read from that flag's
 * property and each change is written back to it.
 */
using UIFlow;
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace Dialogue.Views
{
    internal sealed class DialogueHintDisplayOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => DialogueOptions.Instance.DisplayDialogueHintButton.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            DialogueOptions.Instance.DisplayDialogueHintButton.Value = isEnabled;
        }
    }
}
