/*
 * Each time the stack's count changes, this reports the top screen's name to the analytics
 * platform under the UIScreen key.
 */
using Analytics;
using UnityEngine;
using UniRx;

namespace UIFlow
{
	internal sealed class ScreenKeySetter : MonoBehaviour
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreenStack _stack = default;

		#endregion Serialized Fields

		#region Unity Methods

		private void Start()
		{
			_stack.Stack.ObserveCountChanged()
				.Subscribe(OnStackCountChanged)
				.AddTo(gameObject);
		}

		#endregion Unity Methods

		#region Methods

		private void OnStackCountChanged(int count)
		{
			var screenName = "none";

			// With a count of 0 the key is "none"; with a count of 3 it is the name of the screen
			// that GetLast returns.
			if (count > 0)
				screenName = _stack.GetLast().name;

			AnalyticsManager.CurrentPlatform.SetCustomKey("UIScreen", screenName);
		}

		#endregion Methods
	}
}
