using UnityEngine;

namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Color attribute to compatible objects
	/// </summary>
	public interface IColor
	{
		/// <summary>
		/// A read-only color exposed by the object.
		/// </summary>
		Color Color { get; }
	}
}
