namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Meaning attribute to compatible objects
	/// </summary>
	public interface IMeaning
	{
		/// <summary>
		/// A read-only meaning text.
		/// </summary>
		string Meaning { get; }
	}
}
