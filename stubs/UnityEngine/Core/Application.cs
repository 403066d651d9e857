// Stand-in for UnityEngine.Application (Unity 4.6 engine): levels are asked of the host through Engine.SceneLoader.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Settable and under the temp folder here; Unity's persistentDataPath is read-only and
		/// chosen per platform.
		/// </summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "games-data");
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		internal static void Log(object message, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(message == null ? "Null" : message.ToString(), "", type);
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name, null, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.LoadLevel(name, op, true); return op; }
	}
}
