using System.Collections.Generic;

namespace Prirobex {
	/// <summary>
	/// Dictionaryの拡張メソッド
	/// </summary>
	public static class DictionaryExtensionMethods {
		/// <summary>
		/// Enum型に対応したFromMethodsが無いので実装
		/// </summary>
		/// <param name="self">Self.</param>
		/// <param name="key">Key.</param>
		public static T To<T>(this Dictionary<string, object> self, string key) {
			if(self.ContainsKey(key) == false) { return default(T); }
			// The conversion is left to ObjectUtility.TryParse; a missing key gives default(T).
			return (T)ObjectUtility.TryParse<T>(self[key]);
		}

		/// <summary>
		/// Enum型に対応したFromMethodsが無いので実装
		/// </summary>
		/// <param name="self">Self.</param>
		/// <param name="key">Key.</param>
		public static T To<T>(this Dictionary<int, object> self, string key) {
			// The string key is stored as its hash code, so it must be hashed the same way when
			// the entry is added.
			int keyId = key.GetHashCode();
			if(self.ContainsKey(keyId) == false) { return default(T); }
			return (T)ObjectUtility.TryParse<T>(self[keyId]);
		}


		/// <summary>
		/// 存在するか確認し、存在しない場合は追加し、存在する場合は更新する
		/// </summary>
		/// <param name="self">Dictionary.</param>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue val) {
			// Replaces the value on a duplicate key where Add would throw.
			if(self.ContainsKey(key) == true) {
				self[key] = val;
			} else {
				self.Add(key, val);
			}
		}
	}
}
