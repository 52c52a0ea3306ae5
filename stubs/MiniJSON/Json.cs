// Replacement for the MiniJSON Json helper (MiniJSON.Json); parsing is done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string,object>, arrays List<object>, integers long, other numbers double,
		// then bool, string or null. Malformed or empty text gives null.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		// Writes dictionaries (keys as strings), lists, strings, chars, bools and numbers; anything else,
		// enums too, is written as the string of its ToString() (an enum's name: SaveDataMgr's header kind).
		public static string Serialize(object obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
				{
					Write(w, obj);
				}
				return System.Text.Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null) { w.WriteNullValue(); return; }
			string s = value as string;
			if (s != null) { w.WriteStringValue(s); return; }
			if (value is bool) { w.WriteBooleanValue((bool)value); return; }
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			}
			IList list = value as IList;
			if (list != null)
			{
				w.WriteStartArray();
				foreach (object item in list) Write(w, item);
				w.WriteEndArray();
				return;
			}
			if (value is char) { w.WriteStringValue(value.ToString()); return; }
			if (value is float)
			{
				float f = (float)value;
				// NaN and infinity are written as quoted strings such as "NaN", so the output
				// stays valid JSON; MiniJSON appends the float text unquoted instead.
				if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
				else w.WriteNumberValue(f);
				return;
			}
			if (value is double)
			{
				double d = (double)value;
				if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
				else w.WriteNumberValue(d);
				return;
			}
			if (value is decimal) { w.WriteNumberValue((decimal)value); return; }
			if (value is ulong) { w.WriteNumberValue((ulong)value); return; }
			if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return;
			}
			w.WriteStringValue(value.ToString());
		}
	}
}
