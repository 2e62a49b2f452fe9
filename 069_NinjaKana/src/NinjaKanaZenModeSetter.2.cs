/*
 * Connects the zen mode setter to the ninja kana options' zen mode property, exposed read-only.
 */
using UniRx;
using Minigames;

namespace NinjaKana {
	sealed class NinjaKanaZenModeSetter : ZenModeSetter {
		public override IReadOnlyReactiveProperty<bool> IsEnabledProperty {
			get {
				return NinjaKanaOptions.Instance.ZenMode.Property;
			}
		}

	} 
}
