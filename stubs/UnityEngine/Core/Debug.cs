// Stand-in for UnityEngine.Debug (Unity 4.6 engine): log lines go to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message, LogType.Log); }
		/// <summary>
		/// Context is ignored here; Unity ties it to the logged message in the console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Log(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(message, LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception); }
	}
}
