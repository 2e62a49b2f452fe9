namespace Tools.Interfaces
{
	/// <summary>
	/// This interface is used to define a method to get a string.
	/// This could be a transcript from a microphone transformed into text for instance.
	/// </summary>
	public interface IHasText
	{
		/// <summary>
		/// Returns text the object holds or produces.
		/// </summary>
		string GetText();
	}
}
