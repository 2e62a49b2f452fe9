/*
 * Builds a Resolution from the window size plus the display refresh rate, and prints it like
 * "1920x1080 59Hz", truncating 59.94 to 59.
 */
using UnityEngine;

namespace Tools
{
	public static class ScreenUtils
	{
		public static Resolution GetCurrentScreenSizeResolution()
			=> new()
			{
				width = Screen.width, height = Screen.height, refreshRateRatio = Screen.currentResolution.refreshRateRatio
			};

		public static string ToSimpleString(this Resolution resolution)
			=> string.Format("{0}x{1} {2}Hz", resolution.width, resolution.height, (int)resolution.refreshRateRatio.value);
	}
}
