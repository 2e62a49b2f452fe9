/*
 * Binds a toggle to the DoubleClickGarbage option, which KanjiNoteDragHandler checks before a
 * double click discards a note.
 */
using MelreRo;
using UITools;
using UniRx;

namespace MelreRo.Views
{
    internal sealed class MelreRoGarbageClickOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => 
            MelreRoOptions.Instance.DoubleClickGarbage.Property;
        
        protected override void SetEnabled(bool isEnabled)
        {
            MelreRoOptions.Instance.DoubleClickGarbage.Value = isEnabled;
        }
    }
}
