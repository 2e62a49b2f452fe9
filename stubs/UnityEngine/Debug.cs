// Stand-in for UnityEngine.Debug: what the game logs goes to the console and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message, null);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogException(Exception exception) => LogException(exception, null);

		/// <summary>
		/// The context object is ignored here; Unity uses it to link the logged entry to that
		/// object in the Editor.
		/// </summary>
		public static void LogException(Exception exception, Object context)
			=> Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace);

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write(LogType.Assert, message, null);
		}

		private static void Write(LogType type, object message, string stackTrace)
		{
			var text = message?.ToString() ?? "Null";
			var line = type == LogType.Log ? text : $"{type}: {text}";
			Console.Out.WriteLine(line);
			Application.RaiseLogMessage(text, stackTrace ?? string.Empty, type);
		}
	}
}
