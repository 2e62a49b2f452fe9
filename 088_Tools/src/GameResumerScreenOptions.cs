/*
 * Lazily created singleton holding the option that turns the resume screen off, built under a
 * fixed key with true as second argument when not on mobile.
 */
using UniRx;

namespace Tools
{
	public class GameResumerScreenOptions
	{
		#region fields and properties

		#region singleton implementation

		private static GameResumerScreenOptions _instance;

		public static GameResumerScreenOptions Instance { get => _instance ??= new GameResumerScreenOptions(); }

		#endregion

		public readonly BoolOption Disabled = new BoolOption("gameResumerScreenDisabled2",
			!Utils.IsMobilePlateform());

		#endregion
	}
}
