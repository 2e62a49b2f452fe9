using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Tools
{
	/// <summary>
	/// Every method is Conditional on DEV: without that symbol the calls and their argument
	/// expressions are removed at compile time, string building included.
	/// </summary>
	public static class DevLog
	{
		#region public methods

		/// <summary>
		/// Simple message, you should prefer using color variant.
		/// </summary>
		[Conditional("DEV")]
		public static void Log(string logMsg)
			=> Debug.Log(logMsg);

		/// <summary>
		/// Simple message, colored.
		/// </summary>
		[Conditional("DEV")]
		public static void Log(string logMsg, Color color)
			=> Debug.Log("<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + logMsg + "</color>");

		/// <summary>
		/// Error message.
		/// </summary>
		[Conditional("DEV")]
		public static void LogError(string logMsg)
			=> Debug.LogError(logMsg);
		[Conditional("DEV")]
		public static void LogError(Exception exception)
		{
		}


		/// <summary>
		/// Warning message.
		/// </summary>
		[Conditional("DEV")]
		public static void LogWarning(string logMsg)
			=> Debug.LogWarning(logMsg);

		#endregion

	}
}
