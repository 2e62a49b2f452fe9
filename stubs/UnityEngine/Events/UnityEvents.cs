// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized]
		private List<Delegate> _listeners = new List<Delegate>();

		protected List<Delegate> Listeners => _listeners ??= new List<Delegate>();

		protected void Add(Delegate call) => Listeners.Add(call);
		/// <summary>
		/// Removes only the first equal delegate in the list, unlike Unity, which removes every
		/// runtime listener with the same target and method.
		/// </summary>
		protected void Remove(Delegate call) => Listeners.Remove(call);
		public void RemoveAllListeners() => Listeners.Clear();

		protected IEnumerable<T> Calls<T>() where T : Delegate
		{
			foreach (var call in Listeners.ToArray())
				yield return (T)call;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);

		public void Invoke()
		{
			foreach (var call in Calls<UnityAction>())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);

		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls<UnityAction<T0>>())
				call(arg0);
		}
	}
}
