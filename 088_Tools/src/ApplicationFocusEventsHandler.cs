/*
 * Republishes Unity's focus and pause callbacks as observables on a singleton component, so other
 * code can subscribe to them instead of implementing the callbacks itself.
 */
using System;
using UniRx;

namespace Tools
{
	public class ApplicationFocusEventsHandler : MonoSingleton<ApplicationFocusEventsHandler>
	{
		#region private fields and properties

		private readonly Subject<bool> _onApplicationLooseFocus = new Subject<bool>();

		private readonly Subject<bool> _onApplicationPause = new Subject<bool>();

		public IObservable<bool> OnApplicationLooseFocusObservable => _onApplicationLooseFocus;

		public IObservable<bool> OnApplicationPauseObservable => _onApplicationPause;

		/// <summary>
		/// Both streams emit true on leaving, so the merge yields true for a focus loss or a pause
		/// and false for a regain or a resume.
		/// </summary>
		public IObservable<bool> OnApplicationLooseFocusOrPauseObservable => Instance.OnApplicationLooseFocusObservable.Merge(Instance.OnApplicationPauseObservable);

		#endregion

		#region private methods

		/// <summary>
		/// Unity passes true when focus is gained, so the value is inverted to make true mean focus
		/// lost.
		/// </summary>
		private void OnApplicationFocus(bool focus)
			=> _onApplicationLooseFocus.OnNext(!focus);


		private void OnApplicationPause(bool pause)
			=> _onApplicationPause.OnNext(pause);

		#endregion
	}
}
