namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provides an index property that can be read.
	/// </summary>
	/// <remarks>
	/// The Index property ca be limited to a specific range.
	/// It only depends on you implementation of GameObject with this interface.
	/// </remarks>
	public interface IIndex
	{
		/// <summary>
		/// A read-only integer index; its valid range is set by the implementer.
		/// </summary>
		int Index { get; }
	}
}
