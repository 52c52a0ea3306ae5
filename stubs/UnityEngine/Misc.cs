// Stand-in for the engine's IMGUI (GUI: draws nothing), JsonUtility (System.Text.Json) and the small Events/EventSystems/UI/Rendering/Assertions namespaces.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public class GUIContent
	{
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; lineHeight = other.lineHeight; wordWrap = other.wordWrap; alignment = other.alignment; fontStyle = other.fontStyle; } }
		public int fontSize { get; set; }
		public float lineHeight { get; set; } = 16f;
		public bool wordWrap { get; set; }
		public TextAnchor alignment { get; set; }
		public FontStyle fontStyle { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle scrollView { get; set; } = new GUIStyle();
		public Font font { get; set; }
	}

	public static class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin { get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; } set { s_Skin = value; } }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static bool changed { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextArea(Rect position, string text) { return text; }
		public static string TextArea(Rect position, string text, GUIStyle style) { return text; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
		public static void DragWindow() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public delegate void WindowFunction(int id);
	}
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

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
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try { return JsonSerializer.Deserialize(json, type, s_Options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			object src = FromJson(json, objectToOverwrite.GetType());
			if (src == null) return;
			using (JsonDocument doc = JsonDocument.Parse(json))
				for (Type t = objectToOverwrite.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (doc.RootElement.TryGetProperty(f.Name, out _)) f.SetValue(objectToOverwrite, f.GetValue(src));
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	// No pointer input here: there is never a current event system.
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.UI
{
	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(Transform rect) { }
		public static void ForceRebuildLayoutImmediate(Transform layoutRoot) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}

	// Failed assertions are logged, as in a player build with assertions enabled.
	public static class Assert
	{
		public static bool raiseExceptions { get; set; }
		static void Fail(string message, string user)
		{
			if (raiseExceptions) throw new AssertionException(message, user);
			Debug.LogAssertion(user == null ? message : message + "\n" + user);
		}
		public static void IsTrue(bool condition) { IsTrue(condition, null); }
		public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition) { IsFalse(condition, null); }
		public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
		public static void IsNull<T>(T value) where T : class { IsNull(value, null); }
		public static void IsNull<T>(T value, string message) where T : class { if (!IsNullLike(value)) Fail("Value was not Null", message); }
		public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }
		public static void IsNotNull<T>(T value, string message) where T : class { if (IsNullLike(value)) Fail("Value was Null", message); }
		public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
		public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
		public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
		public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
		static bool IsNullLike(object o) { Object uo = o as Object; return o == null || (!ReferenceEquals(uo, null) && uo == null); }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile
	{
		public string userName { get; set; } = "";
		public string id { get; set; } = "";
		public bool isFriend { get; set; }
	}
}
