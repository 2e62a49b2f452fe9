namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Hint attribute to compatible objects
	/// </summary>
	public interface IHint
	{
		/// <summary>
		/// A read-only hint text.
		/// </summary>
		string Hint { get; }
	}
}
