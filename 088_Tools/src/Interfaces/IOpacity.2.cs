using JetBrains.Annotations;

namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Opacity attribute to compatible objects
	/// </summary>
	[Injected]
	public interface IOpacity
	{
		/// <summary>
		/// A read-only opacity value.
		/// </summary>
		float Opacity { get; }
	}
}
