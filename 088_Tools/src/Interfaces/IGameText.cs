namespace Tools.Interfaces
{
	/// <summary>
	/// A text shown to the player, found by its key, that may carry a voice audio.
	/// </summary>
	public interface IGameText : IKey, IHasText, IPlayableAudio
	{
		/// <summary>
		/// The text with each placeholder replaced by its value, in order. Implementers with their own
		/// text resolution override it.
		/// </summary>
		public string WithParameters(params (string searchValue, string replaceValue)[] values)
			=> GetText().Replace(values);
	}
}
