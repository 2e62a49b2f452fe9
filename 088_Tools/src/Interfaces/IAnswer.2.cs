namespace Tools.Interfaces
{
	/// <summary>
	/// This interface is used to define a method to get a string.
	/// This could be a sort of answer of a question, in ctrl-r, answers are definition, etc...
	/// </summary>
	public interface IAnswer
	{
		/// <summary>
		/// Returns the answer string the object holds.
		/// </summary>
		string GetAnswer();
	}
}
