/*
 * Instantiates a screen's prefab under this transform the first time that screen appears on the
 * stack, so each listed screen is created at most once. Start first marks every prefab's screen as
 * not instantiated. It then handles screens already on the stack and afterwards reacts to each
 * later add.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace UIFlow
{
	public class ScreenFactory : MonoBehaviour
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreenDisplayer[] _screenPrefabs;

		[SerializeField]
		private UIScreenStack _stack;

		#endregion Serialized Fields

		#region Non-Serialized Fields

		private readonly Dictionary<UIScreen, bool> _instantiatedScreens = new Dictionary<UIScreen, bool>();

		#endregion Non-Serialized Fields

		#region Unity Methods

		private void Start()
		{
			InitDictionary();
			// This runs after InitDictionary so that already-open screens find their entries;
			// ObserveAdd reports only adds made after this subscription.
			InitialCheckup();

			_stack.Stack.ObserveAdd()
				.Subscribe(addEvent => OnScreenOpened(addEvent.Value))
				.AddTo(gameObject);
		}

		#endregion Unity Methods

		#region Methods

		private void InitialCheckup()
		{
			foreach (var screen in _stack.Stack)
				OnScreenOpened(screen);
		}

		private void InitDictionary()
		{
			// If two prefabs share a screen, there is one key for it, and InstantiateScreen picks
			// the first matching prefab.
			foreach (var prefab in _screenPrefabs)
				_instantiatedScreens[prefab.Screen] = false;
		}

		private void OnScreenOpened(UIScreen screen)
		{
			// Screens without a prefab entry are ignored.
			if (_instantiatedScreens.TryGetValue(screen, out var isInstantiated))
			{
				if (isInstantiated)
					return;

				InstantiateScreen(screen);
			}
		}

		private void InstantiateScreen(UIScreen screen)
		{
			var prefab = _screenPrefabs.FirstOrDefault(p => p.Screen == screen);

			Instantiate(prefab, transform);

			_instantiatedScreens[screen] = true;
		}

		#endregion Methods
	}
}
