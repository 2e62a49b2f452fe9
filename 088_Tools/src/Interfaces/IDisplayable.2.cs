using UnityEngine;

namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide a way to show or hide an object.
	/// </summary>
	public interface IDisplayable
	{
		/// <summary>
		/// The default Show and Hide only toggle Content's active state.
		/// </summary>
		GameObject Content { get; }
		void Show() { Content.SetActive(true); }
		void Hide() { Content.SetActive(false); }
	}
}
