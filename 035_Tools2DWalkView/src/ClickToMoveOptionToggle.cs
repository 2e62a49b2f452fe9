/*
 * Binds a toggle to the global click-to-move option: it reads its state from that option and
 * writes user changes back to it.
 */
using UniRx;

using UITools;


namespace Tools2D.Walk.View
{
    sealed class ClickToMoveOptionToggle : ReactiveToggle
	{
		public override IReadOnlyReactiveProperty<bool> EnableProperty =>
				WalkOptions.Instance.ClickToMoveEnabled.Property;

		protected override void SetEnabled(bool isEnabled) =>
				WalkOptions.Instance.ClickToMoveEnabled.Value = isEnabled;
	}
}
