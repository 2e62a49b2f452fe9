/*
 * Lazily created shared holder for the lights-enabled option, keyed "lightEnabled" and defaulting
 * to true.
 */
using Tools;

namespace RenderingTools
{
	public class LightOptions
	{
		private static LightOptions _instance;

		public static LightOptions Instance => _instance ?? (_instance = new LightOptions());

		public readonly BoolOption LightsEnabled = new BoolOption("lightEnabled", true);
	}
}
