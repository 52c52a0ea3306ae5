// Stand-in for the engine's log (UnityEngine.Debug, ILogger, LogType): writes to the console.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
		// Lower values are more severe: Error passes every filter, Log passes only the Log filter.
		internal bool Allows(LogType t)
		{
			if (!logEnabled) return false;
			if (t == LogType.Exception) return true;
			return (int)t <= (int)filterLogType;
		}
	}

	public static class Debug
	{
		static readonly Logger s_Logger = new Logger();
		public static ILogger logger { get { return s_Logger; } }
		/// <summary>
		/// Fixed at true here. In Unity it is true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		internal static void Write(LogType type, object message, Object context)
		{
			if (!s_Logger.Allows(type)) return;
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : "[" + type + "] ";
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Console.Error.WriteLine(prefix + text);
			else Console.WriteLine(prefix + text);
			Application.RaiseLog(text, type == LogType.Exception && message is Exception ? ((Exception)message).StackTrace ?? "" : "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
		/// <summary>
		/// Does nothing here. In Unity it pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return System.Environment.StackTrace; }
	}
}
