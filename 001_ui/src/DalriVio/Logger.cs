/*
 * Prefixes each message with the full class name and method name of its caller, read from the
 * stack, and sends it to Unity's console as debug, error or warning.
 */
namespace DalriVio
{
	using UnityEngine;
	using System.Diagnostics;
	using System.Reflection;
	using Debug = UnityEngine.Debug;

	public class Logger
	{
		public static void d(string s)
		{
			// Frame 1 is the method that called d, so a call from Util.getIntFromJsonDict is
			// logged as DalriVio.Util.getIntFromJsonDict.
			StackFrame frame = new StackFrame (1);
			string methodName = frame.GetMethod ().Name;
			string className = frame.GetMethod().ReflectedType.FullName;
			Debug.Log(className + "." + methodName + " " + s);
		}

		public static void e(string s)
		{
			StackFrame frame = new StackFrame (1);
			string methodName = frame.GetMethod ().Name;
			string className = frame.GetMethod().ReflectedType.FullName;
			Debug.LogError(className + "." + methodName + " " + s);
		}

		public static void w(string s)
		{
			StackFrame frame = new StackFrame (1);
			string methodName = frame.GetMethod ().Name;
			string className = frame.GetMethod().ReflectedType.FullName;
			Debug.LogWarning(className + "." + methodName + " " + s);
		}
	}
}
