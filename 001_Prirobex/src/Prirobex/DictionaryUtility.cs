/*
 * Reads typed values from a string-keyed object dictionary, the JsonObject alias. A null
 * dictionary or a missing key returns the supplied default. Otherwise the stored value is
 * converted with ObjectUtility.TryParse.
 */
using System.Collections.Generic;

using JsonObject = System.Collections.Generic.Dictionary<string, object>;

namespace Prirobex {
	/// <summary>
	/// Dictionaryのコレクション
	/// </summary>
	public static class DictionaryUtility {
		/// <summary>
		/// As an extension on object, any value that is not a JsonObject is treated like a null
		/// dictionary and yields defaultRet.
		/// </summary>
		public static string ToString(this object obj, string key, string defaultRet = "") {
			var dict = obj as JsonObject;
			return ToStringImpl(dict, key, defaultRet);
		}

		private static string ToStringImpl(JsonObject dict, string key, string defaultRet = "") {
			if(dict == null || dict.ContainsKey(key) == false) { return defaultRet; }

			object value = null;
			if(dict.TryGetValue(key, out value) == true) {
				return ObjectUtility.TryParse<string>(value) as string;
			}
			return defaultRet;
		}

		public static int ToInt(JsonObject dict, string key, int defaultRet = 0) {
			if(dict == null || dict.ContainsKey(key) == false) { return defaultRet; }

			object value = null;
			if(dict.TryGetValue(key, out value) == true) {
				// The cast unboxes, so it succeeds only when TryParse returns a boxed int.
				return (int)ObjectUtility.TryParse<int>(value);
			}
			return defaultRet;
		}

		public static float ToFloat(JsonObject dict, string key, float defaultRet = 0) {
			if(dict == null || dict.ContainsKey(key) == false) { return defaultRet; }

			object value = null;
			if(dict.TryGetValue(key, out value) == true) {
				return (float)ObjectUtility.TryParse<float>(value);
			}
			return defaultRet;
		}
	}
}
