namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Score attribute to compatible objects
	/// </summary>
	public interface IScore
	{
		/// <summary>
		/// A read-only integer score.
		/// </summary>
		int Score { get; }
	}
}
