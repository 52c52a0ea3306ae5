// Stand-in for the engine's log (UnityEngine.Debug, ILogger, LogType): writes to the console.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogger
	{
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		void Log(LogType logType, object message);
	}

	public class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
		public void Log(LogType logType, object message) { Debug.Write(logType, message, null); }
		public void Log(object message) { Log(LogType.Log, message); }
		public void LogWarning(string tag, object message) { Log(LogType.Warning, tag + ": " + message); }
		public void LogError(string tag, object message) { Log(LogType.Error, tag + ": " + message); }
		public void LogException(Exception exception) { Debug.Write(LogType.Exception, exception, null); }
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
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), context); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), context); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return System.Environment.StackTrace; }
	}
}
