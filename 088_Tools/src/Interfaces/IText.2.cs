namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Text attribute to compatible objects
	/// </summary>
	public interface IText
	{
		/// <summary>
		/// A read-only text.
		/// </summary>
		string Text { get; }
	}
}
