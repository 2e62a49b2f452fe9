// Stand-in for UnityEngine.Screen, Resolution, RefreshRate, SleepTimeout and SystemInfo on a desktop
// player: one 1920x1080 display at 60 Hz whose size and mode SetResolution changes; no battery; the
// device id is a hash of the machine name.
using System.Linq;

namespace UnityEngine
{
	public struct RefreshRate
	{
		public uint numerator;
		public uint denominator;

		public double value => denominator == 0 ? 0d : numerator / (double)denominator;
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public RefreshRate refreshRateRatio { get; set; }

		public override string ToString() => $"{width} x {height} @ {refreshRateRatio.value}Hz";
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		private static readonly RefreshRate Rate = new RefreshRate { numerator = 60, denominator = 1 };
		private static readonly (int w, int h)[] Sizes = { (1280, 720), (1600, 900), (1920, 1080) };

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Resolution[] resolutions
			=> Sizes.Select(s => new Resolution { width = s.w, height = s.h, refreshRateRatio = Rate }).ToArray();

		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRateRatio = Rate };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class SystemInfo
	{
		public static float batteryLevel => -1f;

		/// <summary>The machine's operating system, e.g. "Unix 6.8.0.0".</summary>
		public static string operatingSystem => System.Environment.OSVersion.VersionString;

		/// <summary>A desktop player's model: the machine's name, as Unity gives it on desktops.</summary>
		public static string deviceModel => System.Environment.MachineName;

		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = System.Security.Cryptography.SHA1.Create())
				{
					var hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName));
					return string.Concat(hash.Select(b => b.ToString("x2")));
				}
			}
		}
	}
}
