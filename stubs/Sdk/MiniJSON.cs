// Stand-in for the MiniJSON script (MiniJSON.Json): JSON text to and from plain objects, handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>
	/// Reads JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool
	/// and null, and writes such objects back as JSON text.
	/// </summary>
	public static class Json
	{
		static readonly JsonWriterOptions writerOptions_ = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		//==========================================
		// Deserialize
		//==========================================
		/// <summary>
		/// Parses JSON text; a null text gives null, malformed text throws JsonException.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null) {
				return null;
			}
			using (var document = JsonDocument.Parse(json)) {
				return ToObject(document.RootElement);
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (var property in element.EnumerateObject()) {
					dict[property.Name] = ToObject(property.Value);
				}
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in element.EnumerateArray()) {
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer)) {
					return integer;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		//==========================================
		// Serialize
		//==========================================
		/// <summary>
		/// Writes dictionaries (keys as text), lists, strings, numbers, bools and null as JSON;
		/// any other value is written as its ToString() text.
		/// </summary>
		public static string Serialize(object obj)
		{
			using (var stream = new System.IO.MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, writerOptions_)) {
					Write(writer, obj);
				}
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			switch (value) {
			case null:
				writer.WriteNullValue();
				break;
			case string text:
				writer.WriteStringValue(text);
				break;
			case bool flag:
				writer.WriteBooleanValue(flag);
				break;
			case char character:
				writer.WriteStringValue(character.ToString());
				break;
			case float single:
				writer.WriteNumberValue(single);
				break;
			case double number:
				writer.WriteNumberValue(number);
				break;
			case decimal number:
				writer.WriteNumberValue(number);
				break;
			case sbyte or byte or short or ushort or int or long:
				writer.WriteNumberValue(System.Convert.ToInt64(value));
				break;
			case uint or ulong:
				writer.WriteNumberValue(System.Convert.ToUInt64(value));
				break;
			case IDictionary dict:
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dict) {
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
				break;
			case IEnumerable list:
				writer.WriteStartArray();
				foreach (var item in list) {
					Write(writer, item);
				}
				writer.WriteEndArray();
				break;
			default:
				writer.WriteStringValue(value.ToString());
				break;
			}
		}
	}
}
