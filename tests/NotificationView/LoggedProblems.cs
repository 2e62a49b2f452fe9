using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tests.NotificationView
{
	/// <summary>
	/// Keeps the errors and exceptions the game logs while it is alive (the engine logs what a message or click throws).
	/// </summary>
	internal sealed class LoggedProblems : IDisposable
	{
		public readonly List<string> Lines = new List<string>();

		public LoggedProblems() => Application.logMessageReceived += OnLog;

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
				Lines.Add(condition);
		}

		public void Dispose() => Application.logMessageReceived -= OnLog;
	}
}
