/*
 * UI toggle bound to the shared lights-enabled option. It reads state from that option's property
 * and writes user changes back through Value.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Tools;
using UITools;

namespace RenderingTools.Views
{
	internal sealed class LightEffectEnableToggle : ReactiveToggle
	{
		public override IReadOnlyReactiveProperty<bool> EnableProperty => LightOptions.Instance.LightsEnabled.Property;

		protected override void SetEnabled(bool isEnabled)
		{
			LightOptions.Instance.LightsEnabled.Value = isEnabled;
		}
	}
}
