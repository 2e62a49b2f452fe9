namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Audio attribute to compatible objects
	/// </summary>
	public interface IAudioPlayer
	{
		/// <summary>
		/// Tells whether audio is currently playing.
		/// </summary>
		bool IsPlayingAudio { get; }
	}
}
