/*
 * Lazily created single instance holding a boolean option keyed "textAnimationDisabled", which
 * defaults to false.
 */
using Tools;

namespace TextTools
{
	public class TextAnimationOptions
	{
		private static TextAnimationOptions _instance;
		public static TextAnimationOptions Instance => _instance ?? (_instance = new TextAnimationOptions());

		public readonly BoolOption TextAnimationDisabled = new("textAnimationDisabled", false);
	}
}
