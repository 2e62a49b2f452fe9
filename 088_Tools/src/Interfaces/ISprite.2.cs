using UnityEngine;
using UnityEngine.UI;

namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Sprite attribute to compatible objects
	/// </summary>
	public interface ISprite
	{
		/// <summary>
		/// A read-only sprite.
		/// </summary>
		Sprite Sprite { get; }
	}
}
