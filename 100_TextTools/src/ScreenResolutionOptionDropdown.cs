/*
 * Binds a dropdown of the screen's supported resolutions to the shared display resolution option,
 * which holds the chosen entry's index in that list. The stored value therefore depends on the
 * order in which Screen.resolutions lists them.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace TextTools
{
	public class ScreenResolutionOptionDropdown : ReactiveTMPDropdown
	{
		protected override IReadOnlyReactiveProperty<int> ReactiveProperty => DisplayOptions.Instance.Resolution.Property;

		protected override string[] GetOptions()
		{
			return Screen.resolutions.Select(r => r.ToSimpleString()).ToArray();
		}

		protected override void SetValue(int value)
		{
			DisplayOptions.Instance.Resolution.Value = value;
		}
	}
}
