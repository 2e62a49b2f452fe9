using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tests.Tools
{
	/// <summary>
	/// The lines the game logs while an action runs.
	/// </summary>
	internal static class Logs
	{
		public static List<string> Capture(Action action)
		{
			var logged = new List<string>();
			Application.LogCallback onLog = (condition, stackTrace, type) => logged.Add(condition);
			Application.logMessageReceived += onLog;
			try
			{
				action();
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
			return logged;
		}
	}
}
