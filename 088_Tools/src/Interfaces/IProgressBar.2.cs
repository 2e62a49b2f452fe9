namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provides a way to report progress.
	/// In your class, you might define what the progress is about (loading, time status, or any kind of progress)
	/// </summary>
	public interface IProgressBar
	{
		/// <summary>
		/// Sets the progress amount; its scale is set by the implementer.
		/// </summary>
		void SetValue(float prc);
	}
}
