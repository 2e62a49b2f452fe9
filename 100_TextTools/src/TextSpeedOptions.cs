/*
 * Lazily created single instance that maps a stored text-speed choice to a speed multiplier. The
 * default stored value 1 is Medium, which gives 1.5, and values outside the enum give 1.
 */
using Tools;

namespace TextTools
{
	public class TextSpeedOptions
	{
		private static TextSpeedOptions _instance;

		private float GetMultiplier(Speed speed)
		{
			return speed switch
			{
				Speed.Slow => 0.75f,
				Speed.Medium => 1.5f,
				Speed.Fast => 3f,
				_ => 1f,
			};
		}

		public static TextSpeedOptions Instance => _instance ?? (_instance = new TextSpeedOptions());

		public float TextSpeedMultiplier => GetMultiplier((Speed)TextSpeed.Value);

		public readonly IntOption TextSpeed = new("textSpeedOption", 1);

		public enum Speed
		{
			Slow,
			Medium,
			Fast
		}
	}
}
