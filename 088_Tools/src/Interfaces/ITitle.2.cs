namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Title attribute to compatible objects
	/// </summary>
	public interface ITitle
	{
		/// <summary>
		/// A read-only title.
		/// </summary>
		string Title { get; }
	}
}
