/*
 * Calls the stack's Log method every time the number of screens on the stack changes, for as long
 * as this game object exists.
 */
using UnityEngine;
using UniRx;

namespace UIFlow
{
	public class UIScreenStackDebugLogger : MonoBehaviour
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreenStack _stack = default;

		#endregion Serialized Fields

		#region Unity Methods

		private void Awake()
		{
			// The subscription is made in Awake, so count changes made during other objects' Start
			// calls are logged too.
			_stack.Stack.ObserveCountChanged()
				.Subscribe(_ => Log())
				.AddTo(gameObject);
		}

		#endregion Unity Methods

		#region Methods

		private void Log()
		{
			_stack.Log();
		}

		#endregion Methods
	}
}
