/*
 * Clears the board as a trigger: every kunai not yet targeted is reported as a successful input
 * with its own romanji, then the virtual keyboard input is reset.
 */
using UnityEngine;
using Tools;
using InputSystemTools.VirtualKeyboards;

namespace NinjaKana {
	public class NinjaKanaClearer : MonoBehaviour, ITriggerable {
		[SerializeField]
		private KunaiCollectionReactiveDataHolder _currentKunai = null;

		[SerializeField]
		private VirtualKeyboardInputData _inputData = null;

		public bool HasNoEffect() {
			return false;
		}

		public void Trigger(GameObject source) {
			foreach (KunaiHandler kunaiHandler in _currentKunai.Value) {
				if (!kunaiHandler.IsTargeted) {
					// The romanji goes in both tuple slots because success listeners such as the
					// shuriken thrower read the second one.
					NinjaKanaEvents.Instance.InputSucceded(kunaiHandler.Romanji, kunaiHandler.Romanji);
				}
			}

			_inputData.Reset();
		}
	}
}
