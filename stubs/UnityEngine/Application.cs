// Stand-in for UnityEngine.Application on a desktop player: persistentDataPath is the folder named by
// the GAME_DATA_PATH environment variable, else a folder under the temp dir; OpenURL and Quit are
// recorded, not carried out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
		PS4 = 25,
		XboxOne = 27,
		Switch = 32,
		GameCoreXboxSeries = 36,
		GameCoreXboxOne = 37,
		PS5 = 38,
		LinuxServer = 43,
		WindowsServer = 44,
		OSXServer = 45
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>The URLs that the game asked to open, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		public static bool IsQuitting { get; private set; }

		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string version { get; set; } = "1.0.0";
		public static bool isEditor => false;
		/// <summary>A desktop player on a local network; set it to play a device gone offline.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The language of the process's UI culture ("fr-FR" gives French, "zh-Hans" ChineseSimplified).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				var culture = System.Globalization.CultureInfo.CurrentUICulture;
				if (culture.Name.Length == 0)
					return SystemLanguage.Unknown;
				while (!culture.Parent.Equals(System.Globalization.CultureInfo.InvariantCulture) && culture.Name != "zh-Hans" && culture.Name != "zh-Hant")
					culture = culture.Parent;
				if (culture.Name == "nb" || culture.Name == "nn" || culture.Name == "no")
					return SystemLanguage.Norwegian;
				var name = new string(culture.EnglishName.Where(char.IsLetter).ToArray());
				return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) => OpenedUrls.Add(url);

		public static void Quit()
		{
			IsQuitting = true;
			Behaviours.Broadcast("OnApplicationQuit", Array.Empty<object>());
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
			=> logMessageReceived?.Invoke(condition, stackTrace, type);
	}
}
