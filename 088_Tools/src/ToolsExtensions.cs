using Tools.Interfaces;

namespace Tools
{
	/// <summary>
	/// Helpers on game texts, callable as static methods on any IGameText.
	/// </summary>
	public static class ToolsExtensions
	{
		#region public methods

		/// <summary>
		/// The text with each placeholder replaced by its value, in order, as the text itself does it.
		/// </summary>
		public static string WithParameters(this IGameText text, params (string searchValue, string replaceValue)[] values)
			=> text?.WithParameters(values);

		#endregion
	}
}
