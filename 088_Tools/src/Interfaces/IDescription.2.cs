namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Description attribute to compatible objects
	/// </summary>
	public interface IDescription
	{
		/// <summary>
		/// A read-only description text.
		/// </summary>
		string Description { get; }
	}
}
