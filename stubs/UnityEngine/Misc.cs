// Stand-in for the engine's IMGUI (GUI: draws nothing), JsonUtility (System.Text.Json) and the small Events/EventSystems/UI/Rendering/Assertions namespaces.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{

	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// The engine derives lineHeight from the style's font and gives no setter; here it is a
		/// fixed 16 that callers may overwrite.
		/// </summary>
		public float lineHeight { get; set; } = 16f;
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle scrollView { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin { get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; } set { s_Skin = value; } }

		public static void Box(Rect position, string text) { }
		/// <summary>
		/// Always false here, as no input is read, so a click never registers.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static string TextArea(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } },
		};
		static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions(s_Options) { WriteIndented = true };

		// Fields as the engine serialises them: public or [SerializeField], not [NonSerialized]; no properties.
		static void SerializedFieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
				if (f == null || ((f.Attributes & FieldAttributes.NotSerialized) != 0)) info.Properties.RemoveAt(i);
			}
			for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetCustomAttribute(typeof(SerializeField)) == null || ((f.Attributes & FieldAttributes.NotSerialized) != 0)) continue;
					FieldInfo field = f;
					JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = o => field.GetValue(o);
					p.Set = (o, v) => field.SetValue(o, v);
					info.Properties.Add(p);
				}
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		/// <summary>
		/// The engine refuses types derived from UnityEngine.Object in FromJson; this stub makes no
		/// such check and hands any type to System.Text.Json.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try { return JsonSerializer.Deserialize(json, type, s_Options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

}

// The namespaces below are imported by project files that call nothing of them: each holds one type so that it exists.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public static class LayoutRebuilder { }
}

namespace UnityEngine.Rendering
{
	public enum CompareFunction { Disabled = 0 }
}

namespace UnityEngine.Assertions
{
	public static class Assert { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile { }
}

