// Stand-in for the engine's Java bridge (AndroidJavaObject/AndroidJavaClass): no Java here; calls do nothing, return defaults
// (an inert Java object where one is asked for, so chained calls reach their default).
using System;

namespace UnityEngine
{

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
		public T Call<T>(string methodName, params object[] args) { return Inert<T>(); }
		// A package's versionName (PackageInfo) is the app's version, as the Android player builds both from one setting.
		public T Get<T>(string fieldName) { return fieldName == "versionName" && typeof(T) == typeof(string) ? (T)(object)Application.version : Inert<T>(); }
		public T GetStatic<T>(string fieldName) { return Inert<T>(); }
		public override string ToString() { return m_ClassName; }
		static T Inert<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("inert") : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

}
