using UnityEngine;

namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Image attribute to compatible objects
	/// </summary>
	public interface IImage
	{
		/// <summary>
		/// The sprite used as this object's image.
		/// </summary>
		Sprite Image { get; }
	}
}
